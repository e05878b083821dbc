/*
 * A piece of software: the data of one battle move (costs, power, type, targeting, effects, art
 * and sounds), the BaseAction type that performs it in battle and the menu action that uses it
 * outside battle. Its level and experience live in SoftwareStats; Power grows by
 * LevelUpPowerAddition on each level. Name and description come from the localisation database.
 */
using System;
using System.Collections.Generic;
using Code.Game.Attributes;
using Code.Game.Battle.Actions;
using Code.Game.Battle.StatusEffects;
using Code.Game.Character.Equipment.Software.SoftwareMenuActions;
using Code.Game.Input;
using Code.Game.ScriptableObjects.Localisation;
using Code.Utils;
using Rotorz.TypeReferences;
using UnityEngine;

namespace Code.Game.Character.Equipment.Software
{
    [Serializable]
    public class BaseSoftware : JMScriptableObject
    {
        public string SoftwareName = "";

        [LocalisedString(StringType.Description, "SoftwareName")]
        public string LocalisedSoftwareName = "";

        [LocalisedString(StringType.Description, "SoftwareDescription")]
        public string LocalisedSoftwareDescription = "";

        public SoftwareType SoftwareType;
        public int ManaCost;
        public int RamCost;
        public float Power;
        public float LevelUpPowerAddition;
        /// <summary>
        /// The hit chance in percent of this software when an enemy uses it; the player's hit
        /// chance comes from the player's stats instead.
        /// </summary>
        public int AttackPercent;

        public SoftwareStats SoftwareStats = new SoftwareStats();
        public bool CanLevelUp = true;

        public bool IsHidden;
        public bool IsBonusAction;
        public List<InputKeyType> InputKeyTypes = new List<InputKeyType>();

        public bool TargetSelf;
        public SelectionType SelectionType;
        public StatusEffectType StatusEffectTypeToApply;

        public bool CanUseOutsideBattle;

        [ClassTypeConstraint(typeof(BaseAction))]
        public ClassTypeReference SoftwareClassType = new ClassTypeReference();

        [ClassTypeConstraint(typeof(BaseSoftwareMenuAction))]
        public ClassTypeReference MenuActionClassType = new ClassTypeReference();

        public GameObject ActionFX;
        public AudioClip MoveSfx;

        public Sprite GuiIconListItem;
        public Material GuiIconMaterial;

        public string GetLocalisedName()
        {
            return LocalisationManager.Instance.GetStringForTypeAndId(StringType.Description, LocalisedSoftwareName);
        }

        public string GetLocalisedDescription()
        {
            return LocalisationManager.Instance.GetStringForTypeAndId(StringType.Description, LocalisedSoftwareDescription);
        }

        public bool IsMaxLevel()
        {
            return SoftwareStats.Level >= SoftwareStats.MaxLevel;
        }

        public int GetAttackPercent()
        {
            return AttackPercent;
        }
    }
}
