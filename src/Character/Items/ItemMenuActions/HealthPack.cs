/*
 * Restores health by Item.IncrementAmount, then raises a progress event so the health bar shows
 * the new value.
 */
using Code.Events.EventTypes.Gui;
using Code.Game.Session;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Character.Items.ItemMenuActions {
    public class HealthPack : BaseItemMenuAction {
        /// <summary>
        /// Skipped at full health, so no event fires then.
        /// </summary>
        public override void ApplyAction() {
            var playerCharacter = SessionManager.Instance.SessionData.PlayerCharacterSheet;
            if (playerCharacter.Health < playerCharacter.HealthMax) {
                playerCharacter.IncrementHealth(Item.IncrementAmount);
                Raise(new ProgressUpdateEvent(ProgressBarType.Health, 100,
                    playerCharacter.HealthMax, playerCharacter.Health));
            }
        }
        
        /// <summary>
        /// Heals even at full health, reads the character from the battle's player actor, and
        /// removes Item only if that same reference is in the list, unlike the type match in
        /// RemoveItemOfType.
        /// </summary>
        public override void ApplyActionBattle()
        {
            var playerCharacter = (PlayerCharacter) BattleController.Instance.PlayerActor.CharacterSheet;
            playerCharacter.IncrementHealth(Item.IncrementAmount);
            Raise(new ProgressUpdateEvent(ProgressBarType.Health, 100,
                playerCharacter.HealthMax, playerCharacter.Health));
            playerCharacter.Inventory.Items.Remove(Item);
        }
    }
}
