/*
 * Restores magic by Item.IncrementAmount, then raises a progress event so the magic bar shows the
 * new value.
 */
using Code.Events.EventTypes.Gui;
using Code.Game.Session;
using UnityEngine;

namespace Code.Game.Character.Items.ItemMenuActions {
    public class ManaPack : BaseItemMenuAction {
        /// <summary>
        /// Skipped when magic is already at its maximum, so no event fires then.
        /// </summary>
        public override void ApplyAction() {
            var playerCharacter = SessionManager.Instance.SessionData.PlayerCharacterSheet;
            if (playerCharacter.Magic < playerCharacter.MagicMax) {
                playerCharacter.IncrementMagic(Item.IncrementAmount);
                Raise(new ProgressUpdateEvent(ProgressBarType.Magic, 100,
                    playerCharacter.MagicMax, playerCharacter.Magic));
            }
        }
        
        /// <summary>
        /// Restores magic without a maximum check, casts the battle player actor's sheet to
        /// PlayerCharacter, and removes Item by reference, not by type.
        /// </summary>
        public override void ApplyActionBattle()
        {
            var playerCharacter = (PlayerCharacter) BattleController.Instance.PlayerActor.CharacterSheet;
            playerCharacter.IncrementMagic(Item.IncrementAmount);
            Raise(new ProgressUpdateEvent(ProgressBarType.Magic, 100,
                playerCharacter.MagicMax, playerCharacter.Magic));
            playerCharacter.Inventory.Items.Remove(Item);
        }
    }
}
