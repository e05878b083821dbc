/*
 * Tracks the player's items as a flat list of instances and answers counting and removal queries
 * by comparing ItemType names, so instances of one type count as one stack. Initialize must run
 * first to swap assets for copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Code.Game.Character.Items {
    [Serializable]
    public class Inventory : ScriptableObject {
        public ItemOrder ItemOrder;

        public List<BaseItem> Items = new List<BaseItem>();

        /// <summary>
        /// Each entry becomes an Instantiate clone, so later edits affect copies, not the
        /// referenced assets.
        /// </summary>
        public void Initialize() {
            for (int index = 0; index < Items.Count; index++) Items[index] = UnityEngine.Object.Instantiate(Items[index]);
        }

        /// <summary>
        /// Keeps the first instance of each type as its Item, in first-seen order: Potion, Ether,
        /// Potion gives Potion 2, Ether 1; an empty list gives an empty result.
        /// </summary>
        public List<ItemQuantity> GetItemCounts() {
            List<ItemQuantity> itemQuantities = new List<ItemQuantity>();

            foreach (BaseItem baseItem in Items) {
                var iq = itemQuantities.FirstOrDefault(i => i.Item.ItemType.ToString() == baseItem.ItemType.ToString());
                if (iq != null) iq.Quantity++;
                else {
                    iq = new ItemQuantity {
                        Item = baseItem,
                        Quantity = 1
                    };
                    itemQuantities.Add(iq);
                }
            }
            

            return itemQuantities;
        }
        
        public List<ItemQuantity> GetItemCountsForBattle() {
            return GetItemCounts().Where(iq => iq.Item.CanUseInBattle).ToList();
        }

        /// <summary>
        /// Never returns null: with no match Quantity stays 0, and Item is the argument itself, not
        /// an inventory entry.
        /// </summary>
        public ItemQuantity GetItemCounts(BaseItem baseItemToSearch) {
            var foundItem = new ItemQuantity {
                Item = baseItemToSearch,
                Quantity = 0
            };

            foreach (BaseItem baseItem in Items)
                if (baseItem.ItemType.ToString() == baseItemToSearch.ItemType.ToString() &&
                    foundItem != null)
                    foundItem.Quantity++;

            return foundItem;
        }

        /// <summary>
        /// Removes the first same-type entry, not necessarily this instance; does nothing when none
        /// match.
        /// </summary>
        public void RemoveItemOfType(BaseItem baseItem) {
            BaseItem itemToRemove = Items.FirstOrDefault(i => i.ItemType.ToString() == baseItem.ItemType.ToString());
            if (itemToRemove != null) {
                Items.Remove(itemToRemove);
            }
        }

        /// <summary>
        /// Wraps past the largest value: with values 0, 1, 2, a current 2 becomes 0.
        /// </summary>
        public void SetToNextItemOrder() {
            var maxOrder = Enum.GetValues(typeof(ItemOrder)).Cast<int>().Max();
            var curr = (int) ItemOrder;
            ItemOrder = (ItemOrder) (curr + 1 > maxOrder ? 0 : curr + 1);
        }
    }

    public class ItemQuantity {
        public BaseItem Item;
        public int Quantity;
    }
}
