/*
 * List entry linking a shop category to its title label.
 */
using Code.Game.ScriptableObjects.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.Shop
{
    public class ShopCategoryListItem : MonoBehaviour
    {
        public ShopItemCategory ShopItemCategory;
        public Text Title;
    }
}
