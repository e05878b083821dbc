/*
 * Shop entry asset that pairs one grantable asset (an item, hardware or software) with a category,
 * a price and a limited flag. IsPurchasable checks the session player's money and, for limited
 * entries, whether the player owns none yet. Purchase clones each assigned asset into the player's
 * inventory or deck and deducts the price.
 */
using Code.Game.Character;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Game.Character.Items;
using Code.Game.Session;
using Code.Utils;
using UnityEngine;
using UnityEngine.Serialization;

namespace Code.Game.ScriptableObjects.Shop
{
    [CreateAssetMenu(menuName = "Jack Move/Shop/Shop Item", order = 10)]
    public class ShopItem : ScriptableObject
    {
        public ShopItemCategory ShopItemCategory;
        public BaseItem Item;
        public BaseHardware Hardware;
        public BaseSoftware Software;
        public bool IsLimited;
        public int Cost;

        /// <summary>
        /// Returns the first assigned name in the order Item, Software, Hardware, and falls back to
        /// a fixed placeholder when none is set.
        /// </summary>
        public string GetName()
        {
            if (Item != null) return Item.Name;
            if (Software != null) return Software.GetLocalisedName();
            if (Hardware != null) return Hardware.GetLocalisedName();
            return "Item has no name :s";
        }

        public bool IsPurchasable(PlayerCharacter playerCharacter)
        {
            var canAfford = Cost <= SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Money;
            // Both checks read the player sheet held by the session manager. A limited entry
            // passes only while GetCurrentStock returns 0, so owned limited software (stock 1)
            // can't be bought again.
            var isNotLimitedOrHasStock = !IsLimited || IsLimited && GetCurrentStock(SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet) == 0;
            return canAfford && isNotLimitedOrHasStock;
        }

        /// <summary>
        /// Item stock is the inventory count, while software and hardware count as 1 when already
        /// in the deck and 0 otherwise.
        /// </summary>
        public int GetCurrentStock(PlayerCharacter playerCharacter)
        {
            if (Item != null) return playerCharacter.Inventory.GetItemCounts(Item).Quantity;
            if (Software != null && playerCharacter.Deck.HasSoftware(Software)) return 1;
            if (Hardware != null && playerCharacter.Deck.HasHardware(Hardware)) return 1;
            return 0;
        }

        public void Purchase(PlayerCharacter playerCharacter, int quantity)
        {
            if (Item != null) giveItem(playerCharacter, quantity);
            if (Software != null) giveSoftware(playerCharacter);
            if (Hardware != null) giveHardware(playerCharacter);
            // Every assigned asset is granted, so an entry with both Item and Software set gives
            // both. Money is clamped at zero: 100 money, Cost 30 and quantity 4 give max(0, -20) =
            // 0.
            playerCharacter.Money = Mathf.Max(0, playerCharacter.Money - (quantity * Cost));
        }

        private void giveItem(PlayerCharacter playerCharacter, int quantity)
        {
            // Adds at most 999 separate clones, and Instantiate keeps each owned copy apart from
            // the shop asset.
            for (var i = 0; i < Mathf.Min(quantity, 999); i++) 
                playerCharacter.Inventory.Items.Add(Instantiate(Item));
        }
        
        private void giveSoftware(PlayerCharacter playerCharacter) => playerCharacter.Deck.AvailableSoftware.Add(Instantiate(Software));
        private void giveHardware(PlayerCharacter playerCharacter) => playerCharacter.Deck.AvailableHardware.Add(Instantiate(Hardware));
    }
}
