/*
 * Adds a fresh copy of the item to the player's inventory, so each run adds a new entry, then
 * completes at once.
 */
using Code.Game.Character.Items;
using Code.Game.Session;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Item {
    public class ItemGiveItem : BaseCutsceneAction {
        public BaseItem Item;

        public override void PerformAction() {
            SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Inventory.Items.Add(Instantiate(Item));
            Complete = true;
        }
    }
}
