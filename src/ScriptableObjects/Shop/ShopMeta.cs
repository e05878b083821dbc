using System.Collections.Generic;
using System.Linq;
using Code.Game.Character;
using UnityEngine;

namespace Code.Game.ScriptableObjects.Shop
{
    // note: Create a scriptable object for each town with shops in it - so the system can easily generalise based on the scriptable object loaded
    [CreateAssetMenu(menuName = "Jack Move/Shop/Shop Meta", order = 1)]
    public class ShopMeta : ScriptableObject
    {
        public List<ShopItem> ShopItems = new List<ShopItem>();

        public List<ShopItem> GetAvailableItems(PlayerCharacter playerCharacter)
        {
            // we could filter based on the player character eventually, some items are not available based on story progress
            return ShopItems;
        }

        public List<ShopItem> GetAvailableItems(PlayerCharacter playerCharacter, ShopItemCategory shopItemCategory)
        {
            return ShopItems.Where(i => i.ShopItemCategory.ItemCategory == shopItemCategory.ItemCategory).ToList();
        }

        public List<ShopItemCategory> GetCategories(PlayerCharacter playerCharacter)
        {
            return GetAvailableItems(playerCharacter).Select(i => i.ShopItemCategory).Distinct().OrderBy(i => i.Order).ToList();
        }
    }
}
