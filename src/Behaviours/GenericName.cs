/*
 * Serializable holder for one GameObject reference in a field called Name.
 */
using System;
using UnityEngine;

namespace Code.Game.Behaviours
{
    [Serializable]
    public class GenericName
    {
        public GameObject Name;
    }
}
