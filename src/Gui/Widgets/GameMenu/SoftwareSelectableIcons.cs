/*
 * Hides the icon's game object when Init finds no sprite assigned, and leaves it unchanged
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu {
    public class SoftwareSelectableIcons : MonoBehaviour {
        public Image SoftwareIcon;

        public void Init() {
            if (SoftwareIcon.sprite == null) {
                SoftwareIcon.gameObject.SetActive(false);
            }
        }
    }
}
