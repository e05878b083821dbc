/*
 * Asset holding an editable list of string identifiers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.ScriptableObjects
{
    public class IDList : ScriptableObject
    {
        public List<string> IDs = new List<string>();
    }
}
