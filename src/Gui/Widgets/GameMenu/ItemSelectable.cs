/*
 * Row component holding an item, its name and quantity labels, and the numeric quantity used for
 * sorting.
 */
using Code.Game.Character.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class ItemSelectable : MonoBehaviour
    {
        public BaseItem Item;
        public Text Name;
        public Text Quantity;
        public int QuantityValue;
    }
}
