/*
 * One set of button icons tagged with a device class and style. Text tokens such as "[confirm]"
 * are mapped to a key type, then the first ActionIcon with that type supplies the sprite, or null
 * if none matches.
 */
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;

namespace Code.Game.Input
{
	public class InputIconSet : MonoBehaviour
	{
		public const string ConfirmKey = "[confirm]";
		public const string CancelKey = "[cancel]";
		public const string StealthKey = "[stealth]";
		public const string InventoryKey = "[inventory]";

		public InputDeviceClass InputDeviceClass = InputDeviceClass.FlightStick;
		public InputDeviceStyle InputDeviceStyle = InputDeviceStyle.Unknown;
		
		public List<ActionIcon> ActionIcons = new List<ActionIcon>();

		public Sprite GetSpriteForInputKey(string input)
		{
			InputKeyType type = InputKeyType.Action;
			switch (input)
			{
				case ConfirmKey:
					type = InputKeyType.Action;
					break;
				case CancelKey:
					type = InputKeyType.Cancel;
					break;
				case StealthKey:
					type = InputKeyType.Stealth;
					break;
				case InventoryKey:
					type = InputKeyType.Inventory;
					break;
				// Unknown strings map to None, so they get a sprite only if the list has an entry
				// typed None.
				default:
					type = InputKeyType.None;
					break;
			}
			
			return GetSpriteForInputKey(type);
		}
		
		public Sprite GetSpriteForInputKey(InputKeyType inputKeyType)
		{
			// When several entries share a type, the earliest one in the list wins.
			var icons = ActionIcons.FirstOrDefault(ai => ai.InputKeyType == inputKeyType);

			if (icons != null)
			{
				return icons.Icon;
			} 
			return null;
		}
	}
}
