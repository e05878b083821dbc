/*
 * Tints an optional border and icon image with one of two fixed colours, the brighter one when
 * enabled and the dimmer one when disabled, applying the serialized Enabled flag on Start and
 * flipping it through Toggle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui
{
	public class HardwareIcon : MonoBehaviour
	{
		public bool Enabled;

		public Image Border;
		public Image Icon;

		Color32 colourEnable = new Color32(0, 255, 0, 255);
		Color32 colourDisable = new Color32(56, 171, 56, 255);

		void Start()
		{
			SetEnabled(Enabled);
		}

		void Update()
		{
		}

		public void Toggle()
		{
			Enabled = !Enabled;
			SetEnabled(Enabled);
		}

		/// <summary>
		/// Only recolours and never writes Enabled; Toggle keeps flag and colours in step by
		/// assigning the field first.
		/// </summary>
		public void SetEnabled(bool enabled)
        {
			if (enabled) {
				Enable();
			} else {
				Disable();
			}
		}

		public void Enable()
		{
			if (Border != null) Border.color = colourEnable;
			if (Icon != null) Icon.color = colourEnable;
		}

		public void Disable()
		{
			if (Border != null) Border.color = colourDisable;
			if (Icon != null) Icon.color = colourDisable;
		}
	}
}
