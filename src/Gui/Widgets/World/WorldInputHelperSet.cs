/*
 * Switches one panel's prompt objects on and off; Show resets most prompts to hidden before
 * activating the panel, so callers enable the wanted prompts afterwards.
 */
using InControl;
using UnityEngine;

namespace Code.Game.Gui.Widgets.World {
    public class WorldInputHelperSet : MonoBehaviour {
        public InputDeviceClass InputDeviceClass;
        public InputDeviceStyle InputDeviceStyle;
        public GameObject       ActionText;
        public GameObject       CancelText;
        public GameObject       StealthText;
        public GameObject       InventoryText;
        public GameObject       SkipText;

        /// <summary>
        /// The inventory prompt is not reset here and keeps whatever state it last had.
        /// </summary>
        public void Show() {
            ActionText.SetActive(false);
            CancelText.SetActive(false);
            StealthText.SetActive(false);
            SkipText.SetActive(false);

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Child prompts keep their states while the panel is hidden.
        /// </summary>
        public void Hide() { gameObject.SetActive(false); }

        public void ShowHideActionText(bool show) { ActionText.SetActive(show); }
        /// <summary>
        /// This prompt alone is untouched by Show.
        /// </summary>
        public void ShowInventoryActionText(bool show) { InventoryText.SetActive(show); }

        public void ShowHideStealthText(bool show) { StealthText.SetActive(show); }

        public void ShowHideSkipText(bool show) { SkipText.SetActive(show); }
    }
}
