/*
 * Shows the player's inventory as a scrolling list of rows inside the game menu. OnTabEnable reads
 * the player character from the session, refreshes the stats panel, rebuilds the rows from
 * Inventory.GetItemCounts and resets the help prompts. Each row is a prefab instance wired with
 * EventTrigger entries: Select shows the description and prompts, Submit uses one item through an
 * item-specific BaseItemMenuAction component, and Cancel leaves the tab. Because Destroy only
 * removes objects at the end of the frame, sorting and selecting the first row are delayed by
 * coroutines that wait a frame. The inventory button cycles the inventory's ordering mode and
 * re-sorts the existing rows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Game.Character;
using Code.Game.Character.Items;
using Code.Game.Character.Items.ItemMenuActions;
using Code.Game.Gui.Behaviours;
using Code.Game.Gui.Widgets.Tabs;
using Code.Game.Session;
using Code.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class ItemsTabContent : TabContent
    {
        public MenuPlayerPanel MenuPlayerPanel;
        public HelpTextContainer HelpTextContainer;
        public GameObject ItemScrollPanelContent;
        public GameObject ItemListItemPrefab;
        public Text Description;

        /// <summary>
        /// Set in OnTabEnable; UpdateInput and the row handlers read it, so they depend on the tab
        /// having been enabled first.
        /// </summary>
        private PlayerCharacter playerCharacter;

        public override void OnTabEnable()
        {
            GameMenuGuiManager.GameMenuState = GameMenuState.ItemsTab;
            // The object is activated before PopulateItems because Unity refuses to start a
            // coroutine on an inactive GameObject, and PopulateItems starts one.
            gameObject.SetActive(true);

            playerCharacter = SessionManager.Instance.SessionData.PlayerCharacterSheet;
            MenuPlayerPanel.UpdatePlayerStats(playerCharacter);

            PopulateItems();

            // Placeholder text until a row's Select handler replaces it with that item's
            // description.
            Description.text = "~";
            
            // Only the inventory prompt is shown until a row is selected; the row's Select handler
            // then fills in the confirm and cancel prompts.
            HelpTextContainer.SetAllBlank();
            HelpTextContainer.SetInventoryText("Reorder items");
        }

        public override void OnTabDisable()
        {
            gameObject.SetActive(false);
        }

        public override void OnCancelPressed()
        {
            GameMenuGuiManager.HideOptionContent();
        }

        public override void UpdateInput()
        {
            // Each press advances the inventory to its next ItemOrder and re-sorts the existing
            // rows in place, without rebuilding them, so their labels and QuantityValue are kept.
            if (InputController.Instance.PlayerActions.Inventory.WasPressed)
            {
                playerCharacter.Inventory.SetToNextItemOrder();
                var itemOrder = playerCharacter.Inventory.ItemOrder;
                OrderItems(ItemScrollPanelContent.GetComponentsInChildren<ItemSelectable>().ToList(), itemOrder);
                AudioController.Instance.PlayGuiSfx(GuiSFX.Confirm);
            }
        }

        /// <summary>
        /// Clears the old rows, then adds one row per ItemQuantity, or a single "None" row when the
        /// inventory is empty. The old rows are only destroyed at the end of the frame, so the
        /// delayed coroutine is what lets the later GetComponentsInChildren calls see just the new
        /// rows.
        /// </summary>
        private void PopulateItems()
        {
            var items = ItemScrollPanelContent.GetComponentsInChildren<ItemSelectable>();
            for (var i = 0; i < items.Length; i++)
            {
                Destroy(items[i].gameObject);
            }

            var itemCounts = playerCharacter.Inventory.GetItemCounts();

            if (itemCounts.Count == 0)
            {
                createEmptyItemMenuItem();
            }
            else
            {
                foreach (var itemQuantity in itemCounts)
                {
                    addItem(itemQuantity);
                }
            }

            StartCoroutine(waitOneFrameToSelectFirstItem());
        }

        /// <summary>
        /// Waits one frame, then runs waitOneFrameToOrderItems, which waits a second frame and
        /// sorts, and only then selects. Selecting after sorting means the first Selectable found
        /// under the content is the first row in the chosen order, and selecting it fires that
        /// row's Select handler, which fills in the description and prompts.
        /// </summary>
        private IEnumerator waitOneFrameToSelectFirstItem()
        {
            yield return null;
            yield return StartCoroutine(waitOneFrameToOrderItems());
            ItemScrollPanelContent.GetComponentInChildren<Selectable>().Select();   
        }

        private IEnumerator waitOneFrameToOrderItems()
        {
            yield return null;
            OrderItems(ItemScrollPanelContent.GetComponentsInChildren<ItemSelectable>().ToList(), playerCharacter.Inventory.ItemOrder);
        }

        private void addItem(ItemQuantity itemQuantity)
        {
            // Captured by the handler closures below, so each row's handlers keep referring to
            // their own item.
            var baseItem = itemQuantity.Item;
            var itemListItem = Instantiate(ItemListItemPrefab);
            itemListItem.transform.SetParent(ItemScrollPanelContent.transform, false);
            itemListItem.transform.localScale = Vector3.one;
            // The prefab's GuiSounds component is removed from item rows; their sounds are played
            // explicitly by the trigger handlers added below.
            Destroy(itemListItem.GetComponent<GuiSounds>());

            var itemSelectable = itemListItem.GetComponent<ItemSelectable>();
            itemSelectable.Item = itemQuantity.Item;
            itemSelectable.Name.text = itemQuantity.Item.Name;
            itemSelectable.Quantity.text = itemQuantity.Quantity.ToString();
            // OrderItems sorts on this number rather than on the label text when the order is
            // ItemOrder.Quantity.
            itemSelectable.QuantityValue = itemQuantity.Quantity;

            var icons = itemListItem.GetComponent<SoftwareSelectableIcons>();

            // When the item has no list icon, the sprite already set in the prefab is kept.
            if (itemQuantity.Item.GuiIconListItem != null)
            {
                icons.SoftwareIcon.sprite = itemQuantity.Item.GuiIconListItem;
            }

            // The action component is added only when the item's type names a Type. That Type must
            // derive from BaseItemMenuAction, or the cast throws InvalidCastException. Without an
            // action, Submit on this row always takes the error branch.
            BaseItemMenuAction baseItemMenuAction = null;
            if (itemQuantity.Item.ItemType != null && itemQuantity.Item.ItemType.Type != null)
            {
                baseItemMenuAction = (BaseItemMenuAction) itemListItem.AddComponent(itemQuantity.Item.ItemType.Type);
                baseItemMenuAction.Item = itemQuantity.Item;
            }

            var eventTrigger = itemListItem.GetComponent<EventTrigger>();

            var confirmEntry = new EventTrigger.Entry {eventID = EventTriggerType.Submit};
            // The count is read again from the inventory instead of the label, since other uses
            // may have changed it. An item is used only if it can be used outside battle, has an
            // action that CanApplyAction allows, and at least one is held; otherwise the error
            // sound plays. After ApplyAction and RemoveItemOfType the count is read once more to
            // decide whether the row is updated or removed.
            confirmEntry.callback.AddListener(eventData =>
                {
                    var itemQuantityCount = playerCharacter.Inventory.GetItemCounts(itemQuantity.Item);
                    var hasItemsOfSelectedType = itemQuantityCount.Quantity > 0;
                    if (baseItem.CanUseOutsideBattle &&
                        baseItemMenuAction != null &&
                        baseItemMenuAction.CanApplyAction() && hasItemsOfSelectedType)
                    {
                        baseItemMenuAction.ApplyAction();
                        playerCharacter.Inventory.RemoveItemOfType(itemQuantity.Item);
                        AudioController.Instance.PlayGuiSfx(GuiSFX.MenuOpen);

                        itemQuantityCount = playerCharacter.Inventory.GetItemCounts(itemQuantity.Item);
                        if (itemQuantityCount.Quantity == 0)
                        {
                            // The row is destroyed, but that takes effect only at the end of the
                            // frame, so the coroutine waits a frame before it counts the remaining
                            // rows. Either way, a new selection is made, because the selected row
                            // is gone.
                            Destroy(itemSelectable.gameObject);
                            StartCoroutine(waitOneFrameToCheckIfWeShouldCreateAnEmptyItem());
                        }
                        else
                        {
                            itemSelectable.Quantity.text = itemQuantityCount.Quantity.ToString();
                            itemSelectable.QuantityValue = itemQuantityCount.Quantity;
                        }       
                    }
                    else
                    {
                        AudioController.Instance.PlayGuiSfx(GuiSFX.Error);
                    }
                }
            );
            eventTrigger.triggers.Add(confirmEntry);

            // The confirm prompt names the item only when it can be used outside battle; otherwise
            // it is cleared, matching the Submit rule above.
            var selectEntry = new EventTrigger.Entry {eventID = EventTriggerType.Select};
            selectEntry.callback.AddListener(eventData =>
            {
                AudioController.Instance.PlayGuiSfx(GuiSFX.Select);
                Description.text = baseItem.Description;
                if (baseItem.CanUseOutsideBattle)
                {
                    HelpTextContainer.SetConfirmText($"Use {baseItem.Name}");
                }
                else
                {
                    HelpTextContainer.SetConfirmText(string.Empty);
                }
                
                HelpTextContainer.SetCancelText("Return to main menu");
            });
            eventTrigger.triggers.Add(selectEntry);

            // Cancel from any row plays the cancel sound and closes the tab through the manager.
            var cancelEntry = new EventTrigger.Entry {eventID = EventTriggerType.Cancel};
            cancelEntry.callback.AddListener(eventData =>
            {
                AudioController.Instance.PlayGuiSfx(GuiSFX.Cancel);
                OnCancelPressed();
            });
            eventTrigger.triggers.Add(cancelEntry);
        }

        /// <summary>
        /// Runs one frame after a row is destroyed, so the destroyed row is no longer counted. With
        /// no Selectable left, a "None" row is added; otherwise the first remaining row is selected
        /// after the usual delay.
        /// </summary>
        private IEnumerator waitOneFrameToCheckIfWeShouldCreateAnEmptyItem()
        {
            yield return null;
            if (ItemScrollPanelContent.GetComponentsInChildren<Selectable>().Length == 0)
            {
                createEmptyItemMenuItem();
            }
            else
            {
                StartCoroutine(waitOneFrameToSelectFirstItem());
            }  
        }

        /// <summary>
        /// Builds the placeholder row shown when the inventory is empty. Its Item is a fresh blank
        /// BaseItem rather than null, because OrderItems reads i.Item.Name and
        /// i.Item.ActionStatType and would throw a NullReferenceException on a null Item. Submit
        /// only plays the error sound, and unlike item rows, its GuiSounds component is left in
        /// place.
        /// </summary>
        private void createEmptyItemMenuItem()
        {
            var itemListItem = Instantiate(ItemListItemPrefab);
            itemListItem.transform.SetParent(ItemScrollPanelContent.transform, false);
            itemListItem.transform.localScale = Vector3.one;

            var itemSelectable = itemListItem.GetComponent<ItemSelectable>();
            itemSelectable.Name.text = "None";
            itemSelectable.Quantity.text = "-";

            itemSelectable.Item = ScriptableObject.CreateInstance<BaseItem>();

            var icons = itemListItem.GetComponent<SoftwareSelectableIcons>();
            icons.SoftwareIcon.gameObject.SetActive(false);

            var eventTrigger = itemListItem.GetComponent<EventTrigger>();

            var confirmEntry = new EventTrigger.Entry {eventID = EventTriggerType.Submit};
            confirmEntry.callback.AddListener(eventData =>
                {
                    AudioController.Instance.PlayGuiSfx(GuiSFX.Error);
                }
            );
            eventTrigger.triggers.Add(confirmEntry);

            var selectEntry = new EventTrigger.Entry {eventID = EventTriggerType.Select};
            selectEntry.callback.AddListener(eventData =>
            {
                AudioController.Instance.PlayGuiSfx(GuiSFX.Select);
                Description.text = "n/a";

                HelpTextContainer.SetConfirmText(string.Empty);
                HelpTextContainer.SetCancelText("Return to main menu");
            });
            eventTrigger.triggers.Add(selectEntry);

            var cancelEntry = new EventTrigger.Entry {eventID = EventTriggerType.Cancel};
            cancelEntry.callback.AddListener(eventData =>
            {
                OnCancelPressed();
            });
            eventTrigger.triggers.Add(cancelEntry);

            StartCoroutine(waitOneFrameToSelectFirstItem());
        }

        /// <summary>
        /// Sorts a list of rows, then writes each row's list position into its sibling index, so
        /// the layout shows them in that order. For example, under Quantity with rows A×3 and B×5,
        /// B gets index 0 and A gets index 1; rows with equal counts are ordered by ActionStatType,
        /// then by Name. An order value not listed in the switch leaves the list in the order it
        /// was passed in.
        /// </summary>
        private void OrderItems(List<ItemSelectable> itemSelectables, ItemOrder itemOrder)
        {
            switch (itemOrder)
            {
                case ItemOrder.Alphabetical:
                    itemSelectables = itemSelectables
                        .OrderBy(i => i.Item.Name)
                        .ThenBy(i => i.Item.ActionStatType)
                        .ToList();
                    break;

                case ItemOrder.Type:
                    itemSelectables = itemSelectables
                        .OrderBy(i => i.Item.ActionStatType)
                        .ThenBy(i => i.Item.Name)
                        .ToList();
                    break;

                case ItemOrder.Quantity:
                    itemSelectables = itemSelectables
                        .OrderByDescending(i => i.QuantityValue)
                        .ThenBy(i => i.Item.ActionStatType)
                        .ThenBy(i => i.Item.Name)
                        .ToList();
                    break;
            }      
            
            for (var i = 0; i < itemSelectables.Count; i++)
            {
                itemSelectables[i].gameObject.transform.SetSiblingIndex(i);
            }
        }
    }
}
