/*
 * Orders actors by the Index of the nearest EnemyIndex on each actor or its parents, so sorting
 * gives ascending index. Both actors need one, or Compare throws on the missing component. The
 * comparer instance's own Index plays no part.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    public class EnemyIndex : MonoBehaviour, IComparer<Actor>
    {
        public int Index;

        public int Compare(Actor x, Actor y)
        {
            var xEnemyIndex = x.GetComponentInParent<EnemyIndex>();
            var yEnemyIndex = y.GetComponentInParent<EnemyIndex>();
            return xEnemyIndex.Index.CompareTo(yEnemyIndex.Index);
        }
    }
}
