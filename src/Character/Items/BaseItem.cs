/*
 * Asset definition for an item. It holds display text and icon, an effect prefab, the menu-action
 * class that handles the item, the status effect and stat it acts on with an amount, and whether
 * it may be used in or out of battle.
 */
using Code.Game.Battle.StatusEffects;
using Code.Game.Character.Items.ItemMenuActions;
using Code.Utils;
using System;
using Rotorz.TypeReferences;
using UnityEngine;
using Code.Game.Gui.Widgets.Battle;

namespace Code.Game.Character.Items {
    [CreateAssetMenu(menuName = "Jack Move/Character/Consumable Item", order = 6)]
    [Serializable]
    public class BaseItem : JMScriptableObject {
        public string Name;
        public string Description;
        public Sprite GuiIconListItem;
        public GameObject ActionFX;

        /// <summary>
        /// The inspector accepts only classes deriving from BaseItemMenuAction here.
        /// </summary>
        [ClassTypeConstraint(typeof(BaseItemMenuAction))]
        public ClassTypeReference ItemType = new ClassTypeReference();
        public StatusEffectType StatusEffectType;
        public ActionStatType ActionStatType = ActionStatType.Regeneration;
        public int IncrementAmount;

        public bool CanUseOutsideBattle = true;
        public bool CanUseInBattle = true;
    }
}
