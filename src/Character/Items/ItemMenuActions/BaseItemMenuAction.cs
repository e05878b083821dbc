/*
 * Base for item actions: CanApplyAction is true while the session inventory holds at least one
 * item of Item's type, and both apply methods do nothing until a subclass overrides them.
 */
using Code.Game.Character;
using Code.Game.Session;
using Code.Utils;

namespace Code.Game.Character.Items.ItemMenuActions {
    public class BaseItemMenuAction : JMMonoBehaviour {
        public BaseItem Item;

        public virtual bool CanApplyAction() {
            if (SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Inventory.GetItemCounts(Item).Quantity > 0)
                return true;
            return false;
        }

        public virtual void ApplyAction() {
        }

        public virtual void ApplyActionBattle()
        {
        }
    }
}
