/*
 * Defines a hardware equipment item as a ScriptableObject asset with an id, level, RAM, stats,
 * status effect types and a name looked up through the localisation manager. ExpansionSlot refers
 * to an item by id string.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Code.Game.Attributes;
using Code.Game.Battle.StatusEffects;
using Code.Game.ScriptableObjects.Localisation;

namespace Code.Game.Character.Equipment.Hardware
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Jack Move/Character/Hardware Item", order = 4)]
    public class BaseHardware : Code.Utils.JMScriptableObject
    {
        public int Id;
        public int NumberOfStatusEffectsAllowed;

        public Ram Ram;

        public int Level;

        public BaseStats BaseStats = new BaseStats(0, 0, 0, 0, 0, 0, 0, 0);
        public BonusStats BonusStats = new BonusStats(0, 0, 0, 0, 0, 0, 0);

        public string HardwareName = "";

        [LocalisedString(StringType.Description, "HardwareName")]
        public string LocalisedHardwareName = "";

        public List<StatusEffectType> StatusEffectTypes = new List<StatusEffectType>();

        public BaseHardware(BonusStats bonusStats = null)
        {
            // A null argument keeps the all-zero BonusStats from the field initialiser.
            if(bonusStats != null) { this.BonusStats = bonusStats; }
        }

        public string GetLocalisedName()
        {
            // The lookup id is LocalisedHardwareName, not HardwareName, under the Description
            // string type.
            return LocalisationManager.Instance.GetStringForTypeAndId(StringType.Description, this.LocalisedHardwareName);
        }
    }

    [System.Serializable]
    public class ExpansionSlot
    {
        public string HardwareId;
        /// <summary>
        /// Only HardwareId is saved with the slot, so this reference stays null after loading until
        /// something assigns it.
        /// </summary>
        [System.NonSerialized]
        public BaseHardware BaseHardware;
    }
}
