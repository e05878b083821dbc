/*
 * Asset describing a shop category: the ItemCategory it matches, an Order used for sorting, and
 * the id of its localised title text.
 */
using Code.Game.ScriptableObjects.Localisation;
using UnityEngine;

namespace Code.Game.ScriptableObjects.Shop
{
    [CreateAssetMenu(menuName = "Jack Move/Shop/Shop Item Categroy", order = 11)]
    public class ShopItemCategory : ScriptableObject
    {
        public ItemCategory ItemCategory;
        public int Order;
        public string LocalisedTitleTextId = string.Empty;
    }
}
