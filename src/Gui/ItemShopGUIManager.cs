/*
 * Runs the item shop screen. Show puts the world into shop state, hides the world UI, fills the
 * title and money, then builds one option for each category the shop metadata returns for the
 * player's sheet. Selecting a category rebuilds the item list for it, with every row
 * non-interactable; submitting the category makes the rows interactable and moves selection into
 * the list, and cancelling from a row returns to its category. Submitting a purchasable row opens
 * the purchase panel, whose input arrives through UpdateInput. currentItemShop is set by Show,
 * read by the builders and closures, and cleared by Hide.
 */
using Code.Utils;
using Code.Game;
using Code.Game.Behaviours;
using Code.Game.Character;
using Code.Game.Gui.Widgets;
using Code.Game.Gui.Widgets.Shop;
using Code.Game.ScriptableObjects.Localisation;
using Code.Game.ScriptableObjects.Shop;
using Code.Game.Session;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui
{
	public class ItemShopGuiManager : JMMonoBehaviour
	{
		//PUBLIC FIELDS
		public Text ShopNameText;
		public Text MoneyText;

		public GameObject CategoryContainer;
		public GameObject ItemListContent;

		/// <summary>
		/// Detail panels are handed to every item row in showItemsOfCategory, and all four are
		/// hidden each time the shop opens.
		/// </summary>
		public Widgets.HardwareEffectsPanel HardwareEffectsPanel;
		public Widgets.SoftwareInfoPanel SoftwareInfoPanel;
		public ItemInfoPanel ItemInfoPanel;
		public PurchasePanel PurchasePanel;

		/// <summary>
		/// Both prefabs need EventTrigger and Selectable components plus their list item script,
		/// since the builders fetch them without null checks.
		/// </summary>
		public GameObject ShopCategoryOptionPrefab;
		public GameObject ShopItemListItemPrefab;

		public Widgets.GameMenu.HelpTextContainer HelpTextContainer;

		//PRIVATE FIELDS
		private ItemShop currentItemShop;

        //SHOW AND HIDE FUNCTIONS
        public void Show(ItemShop itemShop)
		{
			// Activated first because Unity will not start coroutines on an inactive object, and
			// initializeItemTypeTabs starts one.
			gameObject.SetActive(true);

			SingletonMonoBehaviour<WorldController>.Instance.WorldState = WorldState.Shop;
			// Must be set before the two initializers below, which read the shop's title and
			// metadata.
			currentItemShop = itemShop;

			SingletonMonoBehaviour<AudioController>.Instance.FadeOutEnvironmentalFX(0.3f, -20f);
			SingletonMonoBehaviour<WorldController>.Instance.WorldGuiManager.HideAllPlayerUI();
			SingletonMonoBehaviour<WorldController>.Instance.WorldGuiManager.HidePortalUI();
			SingletonMonoBehaviour<WorldController>.Instance.WorldGuiManager.WorldInputHelper.Hide();

			initializeShop();
			initializeItemTypeTabs();
			HelpTextContainer.SetAllBlank();
		}

        public void Hide()
        {
			// Hide is also reached from the Cancel trigger on every category option.
			currentItemShop = null;
			SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.MenuClose, GuiSFXPriority.Low);
			SingletonMonoBehaviour<AudioController>.Instance.FadeInEnvironmentalFX(0.3f);

			SingletonMonoBehaviour<WorldController>.Instance.WorldState = WorldState.Gameplay;
			SingletonMonoBehaviour<WorldController>.Instance.WorldGuiManager.ShowPlayerUI();
			SingletonMonoBehaviour<WorldController>.Instance.WorldGuiManager.ShowPortalUI();
			SingletonMonoBehaviour<WorldController>.Instance.WorldGuiManager.WorldInputHelper.Show();

			gameObject.SetActive(false);
		}

		//UPDATE FUNCTIONS
		public void UpdateInput()
        {
			// Input is forwarded only while the purchase panel is visible in the hierarchy.
			if (PurchasePanel.gameObject.activeInHierarchy) {
				PurchasePanel.UpdateInput();
			}
        }

		/// <summary>
		/// Re-evaluates every built row against the current character sheet, then passes the
		/// current selection and the Highlighted state name to SetAnimation.
		/// </summary>
		public void UpdateShopItemListPuchasableStates()
        {
			PlayerCharacter character = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet;
			var shopItemListItems = ItemListContent.GetComponentsInChildren<ShopItemListItem>();

			foreach (var shopItemListItem in shopItemListItems) {
				shopItemListItem.InitializedPurchasable(character);
			}

			SetAnimation(EventSystem.current.currentSelectedGameObject, "Highlighted");
		}

        //INITIALIZE FUNCTIONS
        private void initializeShop()
        {
			ShopNameText.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetStringForTypeAndId(StringType.Description, currentItemShop.LocalisedTitleTextId);
			setMoneyText();

			HardwareEffectsPanel.gameObject.SetActive(false);
			SoftwareInfoPanel.gameObject.SetActive(false);
			ItemInfoPanel.gameObject.SetActive(false);
			PurchasePanel.gameObject.SetActive(false);

			// The list starts empty and is filled only when a category gains selection.
			clearItemList();
        }

		private void setMoneyText()
        {
			// N0 adds group separators and drops decimals under the current culture, so Money
			// 12345 shows as "c12,345" in English.
			MoneyText.text = string.Format("c{0:N0}", SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Money);
		}

		private void initializeItemTypeTabs()
        {
			// Category list depends on the player's sheet, so it is rebuilt on every Show.
			List<ShopItemCategory> categories = currentItemShop.ShopMeta.GetCategories(SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet);

			// Removes the options from a previous visit. Destroy takes effect at the end of the
			// frame, so the old objects still exist during this call.
			foreach (var listItem in CategoryContainer.GetComponentsInChildren<ShopCategoryListItem>())
            {
				Destroy(listItem.gameObject);
            }

            List<Selectable> categorySelectables = new List<Selectable>();

			foreach (var itemCategory in categories)
            {
				// Local copy captured by the three trigger closures below.
				ShopItemCategory theCategory = itemCategory;

				var shopCategoryOption = Instantiate(ShopCategoryOptionPrefab, CategoryContainer.transform);
				ShopCategoryListItem shopCategoryListItem = shopCategoryOption.GetComponent<ShopCategoryListItem>();
				shopCategoryListItem.ShopItemCategory = theCategory;
				shopCategoryListItem.Title.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetStringForTypeAndId(StringType.Description, shopCategoryListItem.ShopItemCategory.LocalisedTitleTextId);

				EventTrigger eventTrigger = shopCategoryOption.GetComponent<EventTrigger>();
				EventTrigger.Entry entryHovered = new EventTrigger.Entry();
				entryHovered.eventID = EventTriggerType.Select;
				// On Select the item list is rebuilt for this category with non-interactable rows,
				// and the detail panels are hidden.
				entryHovered.callback.AddListener(delegate (BaseEventData eventData) {
					showItemsOfCategory(theCategory);

					HardwareEffectsPanel.Hide();
					SoftwareInfoPanel.gameObject.SetActive(false);
					ItemInfoPanel.gameObject.SetActive(false);

					HelpTextContainer.SetConfirmText(string.Format("Buy {0}", shopCategoryListItem.Title.text));
					HelpTextContainer.SetCancelText("Exit shop");
				});
				// Insert(0) puts each new entry ahead of any entries defined on the prefab, and
				// EventTrigger invokes matching entries in list order.
				eventTrigger.triggers.Insert(0, entryHovered);

				EventTrigger.Entry entrySelected = new EventTrigger.Entry();
				entrySelected.eventID = EventTriggerType.Submit;
				// On Submit the rows become interactable and are re-checked for purchasability,
				// and a coroutine receives the first Selectable in the list, which is null when
				// the category has no items.
				entrySelected.callback.AddListener(delegate (BaseEventData eventData) {
					foreach (ShopItemListItem shopItem in ItemListContent.GetComponentsInChildren<ShopItemListItem>())
                    {
						shopItem.GetComponent<Selectable>().interactable = true;
						shopItem.InitializedPurchasable(SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet);
					}

					StartCoroutine(WaitOneFrameToSelect(ItemListContent.GetComponentInChildren<Selectable>()));
				});
				eventTrigger.triggers.Insert(0, entrySelected);

				EventTrigger.Entry entryDeselect = new EventTrigger.Entry();
				entryDeselect.eventID = EventTriggerType.Cancel;
				entryDeselect.callback.AddListener(delegate (BaseEventData eventData) {
					Hide();
				});
				eventTrigger.triggers.Insert(0, entryDeselect);

				// Collected in creation order, which becomes the up and down order.
				categorySelectables.Add(shopCategoryOption.GetComponent<Selectable>());
			}

			initialiseVerticalListNavigation(categorySelectables);

			StartCoroutine(WaitOneFrameToSelectFirstChildSelectable(CategoryContainer));
		}

		/// <summary>
		/// Runs on every category Select, so moving between categories replaces the list each time.
		/// </summary>
		private void showItemsOfCategory(ShopItemCategory shopItemCategory)
		{
			clearItemList();

			PlayerCharacter character = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet;
			List<ShopItem> availableItems = currentItemShop.ShopMeta.GetAvailableItems(character, shopItemCategory);

			List<Selectable> availableSelectables = new List<Selectable>();

			foreach (ShopItem shopItem in availableItems)
			{
                ShopItem theShopItem = shopItem;

                var shopItemObject = Instantiate(ShopItemListItemPrefab, ItemListContent.transform);
				ShopItemListItem shopItemListItem = shopItemObject.GetComponent<ShopItemListItem>();
				// The row gets the shared detail panels and the sheet so it can fill them itself.
				shopItemListItem.Initialise(theShopItem, SoftwareInfoPanel, HardwareEffectsPanel, ItemInfoPanel, character);

				EventTrigger eventTrigger = shopItemObject.GetComponent<EventTrigger>();
				EventTrigger.Entry entryHovered = new EventTrigger.Entry();
				entryHovered.eventID = EventTriggerType.Select;
				// Money text is refreshed on every row selection, so it reflects changes made
				// through the purchase panel.
				entryHovered.callback.AddListener(delegate (BaseEventData eventData) {
					HelpTextContainer.SetConfirmText(string.Format("Purchase item"));
					HelpTextContainer.SetCancelText("Choose item type");
					setMoneyText();
				});
				eventTrigger.triggers.Insert(0, entryHovered);

				EventTrigger.Entry entrySelected = new EventTrigger.Entry();
				entrySelected.eventID = EventTriggerType.Submit;
				entrySelected.callback.AddListener(delegate (BaseEventData eventData) {
					// Purchasability is checked again at submit time against the sheet captured
					// when the list was built.
					if (theShopItem.IsPurchasable(character))
					{
						PurchasePanel.Show(character, theShopItem, shopItemObject);
					} else {
						SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Error, GuiSFXPriority.Low);
					}
				});
				eventTrigger.triggers.Insert(0, entrySelected);

				EventTrigger.Entry entryDeselect = new EventTrigger.Entry();
				entryDeselect.eventID = EventTriggerType.Cancel;
				// Cancel disables every row, then selects the category whose ItemCategory matches
				// this item's; if none matches, selection stays put.
				entryDeselect.callback.AddListener(delegate (BaseEventData eventData) {
					foreach (ShopItemListItem listItem in ItemListContent.GetComponentsInChildren<ShopItemListItem>())
					{
						listItem.GetComponent<Selectable>().interactable = false;
					}

					ShopCategoryListItem shopCategoryListItem = CategoryContainer.GetComponentsInChildren<ShopCategoryListItem>().FirstOrDefault(i => i.ShopItemCategory.ItemCategory == theShopItem.ShopItemCategory.ItemCategory);
					if (shopCategoryListItem != null)
					{
						shopCategoryListItem.GetComponent<Selectable>().Select();
					}
				});
				eventTrigger.triggers.Insert(0, entryDeselect);

				var selectable = shopItemObject.GetComponent<Selectable>();
				// Rows start non-interactable, so navigation stays in the category column until a
				// category is submitted.
				selectable.interactable = false;
				availableSelectables.Add(selectable);
			}

			// No row is selected here; selection moves into the list only through the category
			// Submit handler.
			initialiseVerticalListNavigation(availableSelectables);

		}

		/// <summary>
		/// Destroys every object under ItemListContent that carries a Selectable, including nested
		/// ones; removal is deferred to the end of the frame.
		/// </summary>
		private void clearItemList()
        {
			foreach (var itemObject in ItemListContent.GetComponentsInChildren<Selectable>())
            {
				Destroy(itemObject.gameObject);
            }
        }

		/// <summary>
		/// Gives each selectable explicit navigation with only up and down set. For A, B, C: A goes
		/// up to itself and down to B, B goes up to A and down to C, and C goes up to B with no
		/// down. A single item points up to itself.
		/// </summary>
		private void initialiseVerticalListNavigation(List<Selectable> selectables)
        {
			for (int i = 0; i < selectables.Count; ++i)
			{
				Selectable selectable = selectables[i];
				Navigation nav = new Navigation
				{
					mode = Navigation.Mode.Explicit
				};

				// Min clamps the index so the last item refers to itself.
				Selectable lowerSelectable = selectables[Mathf.Min(selectables.Count - 1, i + 1)];
				// The chained assignment sets selectOnUp immediately, so the first item keeps
				// itself as its up target.
				var upperSelectable = nav.selectOnUp = selectables[Mathf.Max(0, i - 1)];

				//last item
				if (i < selectables.Count - 1 && selectable != lowerSelectable)
				{
					nav.selectOnDown = lowerSelectable;
				}

				//on first item
				if (i > 0 && selectable != upperSelectable)
				{
					nav.selectOnUp = upperSelectable;
				}

				selectable.navigation = nav;
			}
		}

		/// <summary>
		/// Switches the Animator trigger names the Selectable uses for its normal and highlighted
		/// transitions, then forces the Normal state.
		/// </summary>
		private void setAvailableItemSelectableTriggers(Selectable selectable)
        {
			selectable.animationTriggers.normalTrigger = "Normal";
			selectable.animationTriggers.highlightedTrigger = "Highlighted";

			resetSelectableTriggers(selectable);
			selectable.animator.SetTrigger("Normal");
		}
		/// <summary>
		/// Same as above with the disabled names, so highlighting an unavailable row plays
		/// DisabledHighlighted.
		/// </summary>
		private void setUnavailableItemSelectableTriggers(Selectable selectable)
		{
			selectable.animationTriggers.normalTrigger = "Disabled";
			selectable.animationTriggers.highlightedTrigger = "DisabledHighlighted";

			resetSelectableTriggers(selectable);
			selectable.animator.SetTrigger("Disabled");
		}

		/// <summary>
		/// Animator triggers stay set until consumed, so clearing all five stops a queued trigger
		/// from firing after the forced one.
		/// </summary>
		private void resetSelectableTriggers(Selectable selectable)
        {
			selectable.animator.ResetTrigger("Normal");
			selectable.animator.ResetTrigger("Highlighted");
			selectable.animator.ResetTrigger("Disabled");
			selectable.animator.ResetTrigger("Pressed");
			selectable.animator.ResetTrigger("DisabledHighlighted");
		}
	}
}
