/*
 * Fills an item panel with the item's description and the number of that item held in the player's
 * inventory.
 */
using Code.Game.Character;
using Code.Game.Character.Equipment.Software;
using Code.Game.Character.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui {
	public class ItemInfoPanel : MonoBehaviour {
		
		public Text Description;
		public Text Stock;
		
		public void Initialize(PlayerCharacter playerCharacter, BaseItem item) {
			Description.text = item.Description;			
			// GetItemCounts returns a record whose Quantity field becomes the stock text.
			var itemQuantity = playerCharacter.Inventory.GetItemCounts(item);
			Stock.text = itemQuantity.Quantity.ToString();
		}
	}
}
