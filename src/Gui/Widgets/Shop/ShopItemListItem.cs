/*
 * Shop list row for one ShopItem: it shows the item's name, icon and cost, styles itself as
 * available or unavailable through its Selectable's animation triggers, and fills an info panel
 * when selected. Initialise checks the item, software and hardware slots in that order. Each
 * non-null slot stores its object and writes Name, so if several are set the last one's name wins
 * and OnSelect opens every matching panel. Availability depends on ShopItem.IsPurchasable for the
 * given player.
 */
using Code.Game.ScriptableObjects.Shop;
using Code.Game.Character.Items;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Code.Game.Character.Equipment.Software;
using Code.Game.Character.Equipment.Hardware;
using Code.Utils;
using Code.Game.Session;
using Code.Game.Character;

namespace Code.Game.Gui.Widgets.Shop
{
    public class ShopItemListItem : MonoBehaviour
    {
        public ShopItem ShopItem;
        public BaseItem Item;
        public BaseSoftware Software;
        public BaseHardware Hardware;
        public Text Name;
        public Text RamCost;
        public Image Icon;
        public GameObject ImageContainer;

        public RuntimeAnimatorController EnabledAnimatorController;
        public RuntimeAnimatorController DisabledAnimatorController;

        private SoftwareInfoPanel softwareInfoPanel;
        private HardwareEffectsPanel hardwareEffectsPanel;
        private ItemInfoPanel itemInfoPanel;

        public void Initialise(ShopItem shopItem, SoftwareInfoPanel softwareInfoPanel, HardwareEffectsPanel hardwareEffectsPanel,
            ItemInfoPanel itemInfoPanel, PlayerCharacter playerCharacter)
        {
            ShopItem = shopItem;

            this.softwareInfoPanel = softwareInfoPanel;
            this.hardwareEffectsPanel = hardwareEffectsPanel;
            this.itemInfoPanel = itemInfoPanel;

            if (shopItem.Item != null)
            {
                initialiseItem(shopItem.Item);
            }

            if (shopItem.Software != null)
            {
                initialiseSoftware(shopItem.Software);
            }

            if (shopItem.Hardware != null)
            {
                initialiseHardware(shopItem.Hardware);
            }

            // Runs before the cost label is written but after the slot setup, so the name and icon
            // are already in place.
            InitializedPurchasable(playerCharacter);

            // The RamCost label shows the shop price here.
            RamCost.text = ShopItem.Cost.ToString("N0");
        }

        /// <summary>
        /// Public and separate from Initialise, so availability can be re-checked, for example
        /// after the player's money changes, without redoing the slots.
        /// </summary>
        public void InitializedPurchasable(PlayerCharacter playerCharacter)
        {
            Selectable selectable = GetComponent<Selectable>();

            if (ShopItem.IsPurchasable(playerCharacter))
            {
                setAvailableItemSelectableTriggers(selectable);
            }
            else
            {
                setUnavailableItemSelectableTriggers(selectable);
            }
        }

        private void initialiseItem(BaseItem item)
        {
            Item = item;
            Icon.sprite = Item.GuiIconListItem;
            ImageContainer.SetActive(true);
            Name.text = Item.Name;
            // Written during Initialise, so if rows share one panel, each later item row
            // overwrites this text; OnSelect re-initialises the panel for the selected row.
            itemInfoPanel.Description.text = Item.Description;
        }

        private void initialiseSoftware(BaseSoftware software)
        {
            Software = software;
            Icon.sprite = Software.GuiIconListItem;
            ImageContainer.SetActive(true);
            Name.text = Software.GetLocalisedName();
        }

        private void initialiseHardware(BaseHardware hardware)
        {
            Hardware = hardware;
            // Hardware has no icon, so the image container is hidden and Icon keeps whatever
            // sprite it had.
            ImageContainer.SetActive(false);
            Name.text = Hardware.GetLocalisedName();
        }

        /// <summary>
        /// Each non-null slot opens its own panel, and none are hidden here. Hardware is shown with
        /// null as the first argument.
        /// </summary>
        public void OnSelect(BaseEventData eventData)
        {
            if (Item != null)
            {
                itemInfoPanel.Initialize(SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet, Item);
                itemInfoPanel.gameObject.SetActive(true);
            }

            if (Software != null)
            {
                softwareInfoPanel.Initialize(Software);
                softwareInfoPanel.gameObject.SetActive(true);
            }

            if (Hardware != null)
            {
                hardwareEffectsPanel.Show(null, Hardware);
            }
        }

        /// <summary>
        /// Remaps the Selectable's normal and highlighted transitions to the available states; the
        /// pressed and other triggers keep their existing names.
        /// </summary>
        private void setAvailableItemSelectableTriggers(Selectable selectable)
        {
            selectable.animationTriggers.normalTrigger = "Normal";
            selectable.animationTriggers.highlightedTrigger = "Highlighted";

            resetSelectableTriggers(selectable);

            // Fires the new normal state at once, since the Selectable uses the new trigger names
            // only on its next state change.
            selectable.animator.SetTrigger("Normal");
        }

        private void setUnavailableItemSelectableTriggers(Selectable selectable)
        {
            // Unavailable rows stay selectable but use the Disabled and DisabledHighlighted
            // animations for their normal and highlighted looks.
            selectable.animationTriggers.normalTrigger = "Disabled";
            selectable.animationTriggers.highlightedTrigger = "DisabledHighlighted";

            resetSelectableTriggers(selectable);

            selectable.animator.SetTrigger("Disabled");
        }

        /// <summary>
        /// Clears every trigger still pending from an earlier state, so a stale one cannot fire
        /// after the trigger set next.
        /// </summary>
        private void resetSelectableTriggers(Selectable selectable) {
            selectable.animator.ResetTrigger("Normal");
            selectable.animator.ResetTrigger("Highlighted");
            selectable.animator.ResetTrigger("Disabled");
            selectable.animator.ResetTrigger("Pressed");
            selectable.animator.ResetTrigger("DisabledHighlighted");
        }
    }
}
