/*
 * Defines an objective asset: ids of its localised short and long descriptions, of who gave it and
 * where, plus its sort order, completion flag and side-quest flag.
 */
using System;
using Code.Game.Attributes;
using Code.Game.ScriptableObjects.Localisation;
using Code.Utils;
using UnityEngine;

namespace Code.Game.ScriptableObjects.Objectives
{
    [Serializable]
    [CreateAssetMenu(menuName = "Jack Move/Objective")]
    public class Objective : JMScriptableObject
    {
        [LocalisedString(StringType.ShortObjective)]
        public string ShortDescriptionLocalisedStringId;
        
        [LocalisedString(StringType.LongObjective)]
        public string LongDescriptionLocalisedStringId;

        [LocalisedString(StringType.Title)]
        public string ObjectiveGiverStringId;
        
        [LocalisedString(StringType.Description)]
        public string ObjectiveGiverLocationStringId;

        public int Order;
        /// <summary>
        /// On load, the saved value is written onto an instantiated copy of this asset, not onto
        /// the asset itself.
        /// </summary>
        public bool Complete;
        public bool IsSideQuest;
    }
}
