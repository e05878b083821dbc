/*
 * A shop counter that shows a shop sign while the player stays in its trigger. When action is
 * pressed, it plays the menu-open sound, hides the sign and opens the item shop GUI with this
 * shop.
 */
using Code.Game.ScriptableObjects.Shop;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Behaviours
{
    [RequireComponent(typeof(BoxCollider))]
    public class ItemShop : InteractableBehaviour
    {
        public ShopMeta ShopMeta;
        
        public string LocalisedTitleTextId = string.Empty;

        public override void Interact(Entities.PlayerEntity playerEntity, bool actionWasPressed)
        {
            // Calls that arrive without an action press do nothing, so a shop never opens on its
            // own.
            if (actionWasPressed)
            {
                //Play the sfx anyway
                SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.MenuOpen,
                    GuiSFXPriority.Low);
                playerEntity.HideShopSign();

                SingletonMonoBehaviour<WorldController>.Instance.ItemShopGuiManager.Show(this);
            }
        }

        public override void TriggerStay(Entities.PlayerEntity playerEntity, bool sceneIsPlaying)
        {
            playerEntity.ShowShopSign();
        }

        public override bool IsInteractable(Entities.PlayerEntity playerEntity)
        {
            // No condition is checked, so the shop is always interactable.
            return true;
        }
    }
}
