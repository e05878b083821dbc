/*
 * Modal panel for buying a shop item in some quantity. Show activates it, runs Initialize and
 * remembers the list entry to reselect on Hide. For ordinary items, UpdateInput changes
 * quantityRequired in steps of 1 or 10 while the panel is in the ChoosingAmount state. Limited
 * items go straight to the confirm and cancel buttons. ConfirmPurchase buys quantityRequired units
 * and closes the panel. CancelConfirm goes back to choosing an amount, or for limited items closes
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;
using Code.Game.ScriptableObjects.Shop;
using Code.Game.Character;
using Code.Utils;
using Code.Game.Behaviours;
using Code.Game.Gui.Widgets.GameMenu;

namespace Code.Game.Gui.Widgets.Shop
{
    public class PurchasePanel : JMMonoBehaviour
    {
        /// <summary>
        /// Upper bound on quantityRequired no matter how much money the player has.
        /// </summary>
        public const int MaxStock = 999;

        public Text ItemLabel;
        public Text InStockText;
        public Text QuantityText;
        public Text CostText;

        public UpdatableStat RemaningStat;

        public Selectable QuantitySelectable;

        public Image LeftArrow;
        public Image RightArrow;

        public AnimatedBehaviour IncrementAnimator;
        public AnimatedBehaviour DecrementAnimator;

        public Selectable OkButton;
        public Selectable CancelButton;

        public HelpTextContainer HelpTextContainer;
        public GameObject ConfirmCancelContainer;
        public GameObject MainShopHelpContainer;

        private ShopItem shopItem;

        private PlayerCharacter playerCharacter;

        private int quantityRequired = 0;

        private int currentCost = 0;

        private int remainingMoney = 0;

        /// <summary>
        /// Picks what UpdateInput reacts to and what CancelConfirm does: ChoosingAmount,
        /// Confirmation, or ConfirmationLimited.
        /// </summary>
        private PurchaseState purchaseState;

        private GameObject previouslySelectedGameObject;

        public void Initialize(PlayerCharacter playerCharacter, ShopItem item)
        {
            shopItem = item;
            this.playerCharacter = playerCharacter;

            ItemLabel.text = shopItem.GetName();
            InStockText.text = shopItem.GetCurrentStock(playerCharacter).ToString();

            // Reset on every call because the same panel object is reused for each item.
            quantityRequired = 0;
            currentCost = 0;
            remainingMoney = 0;

            // Starts the remaining-money stat at the full balance; incrementQuantity then updates
            // it to the balance left after the first unit.
            RemaningStat.SetStat(playerCharacter.Money, "N0");

            // Takes quantity from 0 to 1, or keeps it at 0 when not even one unit is affordable,
            // and plays the matching select or error sound.
            incrementQuantity();

            HelpTextContainer.gameObject.SetActive(true);
            HelpTextContainer.SetAllBlank();
            HelpTextContainer.SetConfirmText("Buy that thing!");
            HelpTextContainer.SetCancelText("Cancel purchase");

            ConfirmCancelContainer.SetActive(false);
            MainShopHelpContainer.SetActive(false);

            purchaseState = PurchaseState.ChoosingAmount;

            if (shopItem.IsLimited)
            {
                LeftArrow.gameObject.SetActive(false);
                RightArrow.gameObject.SetActive(false);

                AskToConfirmPurchase();

                // Must come after AskToConfirmPurchase, which sets Confirmation.
                // ConfirmationLimited makes CancelConfirm close the panel rather than return to an
                // amount picker whose arrows are hidden.
                purchaseState = PurchaseState.ConfirmationLimited;
            }
            else
            {
                LeftArrow.gameObject.SetActive(true);
                RightArrow.gameObject.SetActive(true);

                HelpTextContainer.SetLeftText("Remove 1");
                HelpTextContainer.SetRightText("Add 1");
                HelpTextContainer.SetUpText("Add 10");
                HelpTextContainer.SetDownText("Remove 10");

                StartCoroutine(WaitOneFrameToSelect(QuantitySelectable));
            }
        }

        public void Show(PlayerCharacter playerCharacter, ShopItem item, GameObject previouslySelectedGameObject)
        {
            gameObject.SetActive(true);
            Initialize(playerCharacter, item);

            this.previouslySelectedGameObject = previouslySelectedGameObject;
            // The remembered entry needs an Animator; firing Highlighted shows it as highlighted
            // while focus sits in this panel.
            previouslySelectedGameObject.GetComponent<Animator>().SetTrigger("Highlighted");
        }

        public void Hide()
        {
            shopItem = null;

            gameObject.SetActive(false);
            MainShopHelpContainer.SetActive(true);

            // Relies on previouslySelectedGameObject from Show, so Show must have run before Hide.
            previouslySelectedGameObject.GetComponent<Selectable>().Select();
        }

        /// <summary>
        /// Does nothing outside ChoosingAmount. WasRepeated lets a held direction keep stepping.
        /// All four checks run in one call, so several directions pressed in the same frame each
        /// apply in turn.
        /// </summary>
        public void UpdateInput()
        {
            if (purchaseState == PurchaseState.ChoosingAmount)
            {
                if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Left.WasPressed ||
                SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Left.WasRepeated)
                {
                    decrementQuantity();
                }

                if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Right.WasPressed ||
                SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Right.WasRepeated)
                {
                    incrementQuantity();
                }

                if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Up.WasPressed ||
                SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Up.WasRepeated)
                {
                    incrementQuantity(10);
                }

                if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Down.WasPressed ||
                SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Down.WasRepeated)
                {
                    decrementQuantity(10);
                }
            }
        }

        public void AskToConfirmPurchase()
        {
            // Disable the increment/decrement text
            HelpTextContainer.gameObject.SetActive(false);
            ConfirmCancelContainer.SetActive(true);

            // Focus starts on Cancel rather than OK, both now and again a frame later.
            CancelButton.Select();

            StartCoroutine(WaitOneFrameToSelect(CancelButton));

            purchaseState = PurchaseState.Confirmation;
        }

        public void ConfirmPurchase()
        {
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.ReceiveItem, GuiSFXPriority.Low);
            // quantityRequired is 0 here if the player could not afford one unit when the panel
            // opened.
            shopItem.Purchase(playerCharacter, quantityRequired);
            Hide();
        }

        public void CancelConfirm()
        {
            if (purchaseState == PurchaseState.Confirmation)
            {
                StartCoroutine(WaitOneFrameToSelect(QuantitySelectable));

                // Re-enable the increment/decrement text
                HelpTextContainer.gameObject.SetActive(true);
                ConfirmCancelContainer.SetActive(false);

                purchaseState = PurchaseState.ChoosingAmount;
            }
            else if (purchaseState == PurchaseState.ConfirmationLimited)
            {
                Hide();
            }
        }

        /// <summary>
        /// N0 formats with thousands separators and no decimals, e.g. 12345 becomes "12,345" in an
        /// English culture.
        /// </summary>
        private void SetValues()
        {
            QuantityText.text = quantityRequired.ToString("N0");
            CostText.text = currentCost.ToString("N0");
            RemaningStat.UpdateStat(remainingMoney, "N0");
        }

        private void incrementQuantity(int amount = 1)
        {
            // The number of units the player can afford, capped at MaxStock. For example, money
            // 250 and cost 30 give floor(8.33) = 8.
            int maxStock = Mathf.Min(Mathf.FloorToInt((float)playerCharacter.Money / shopItem.Cost), MaxStock);
            int oldRequired = quantityRequired;
            // From 5, adding 10 with a cap of 8 gives 8; pressing again leaves it at 8 and plays
            // the error sound below.
            int newRequired = Mathf.Min(quantityRequired + amount, maxStock);

            quantityRequired = newRequired;
            currentCost = quantityRequired * shopItem.Cost;
            remainingMoney = playerCharacter.Money - currentCost;

            SetValues();

            // The press animation is skipped when the animator's object is inactive in the
            // hierarchy.
            if (IncrementAnimator.gameObject.activeInHierarchy)
            {
                IncrementAnimator.SetAnimation("Pressed");
            }

            // An unchanged quantity means the cap was already reached, so the error sound plays
            // instead of the select sound.
            if (newRequired == oldRequired)
            {
                SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Error, GuiSFXPriority.Low);
            }
            else
            {
                SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Select, GuiSFXPriority.Low);
            }
        }

        private void decrementQuantity(int amount = 1)
        {
            int oldRequired = quantityRequired;
            // The floor is 1 and there is no upper check here; for example, 3 minus 10 gives 1.
            int newRequired = Mathf.Max(1, quantityRequired - amount);

            quantityRequired = newRequired;
            currentCost = quantityRequired * shopItem.Cost;
            remainingMoney = playerCharacter.Money - currentCost;

            SetValues();

            if (DecrementAnimator.gameObject.activeInHierarchy)
            {
                DecrementAnimator.SetAnimation("Pressed");
            }

            if (newRequired == oldRequired)
            {
                SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Error, GuiSFXPriority.Low);
            }
            else
            {
                SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Select, GuiSFXPriority.Low);
            }
        }
    }
}
