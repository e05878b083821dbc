/*
 * One group of enemies to fight, with its weight in a random encounter's pick.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.ScriptableObjects.Battle
{
    public class EnemyNames : ScriptableObject
    {
        public List<GameObject> Enemies = new List<GameObject>();
        public int Weight = 1;
    }
}
