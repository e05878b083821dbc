/*
 * Saved form of the inventory: the JmGuid strings of the item assets in list order, plus the
 * ItemOrder value, both read back by CreateInventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Code.Game.Character.Items;

namespace Code.Game.SaveSystem.SaveItems
{
    [Serializable]
    public class SerializableInventory
    {
        public List<string> Items = new List<string>();
        public ItemOrder ItemOrder;

        public void Populate(Inventory inventory)
        {
            Items = inventory.Items.Select(i => i.JmGuid).ToList();
            ItemOrder = inventory.ItemOrder;
        }
    }
}
