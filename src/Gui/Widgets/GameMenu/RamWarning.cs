/*
 * Builds a warning naming the blocking presets, writes it to the Text label and activates the
 * widget; Hide deactivates it.
 */
using System.Collections.Generic;
using Code.Utils;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu {
    public class RamWarning : JMMonoBehaviour {
        public Text Text;
        public Selectable Selectable;

        public void Show(List<int> presets) {
            const string singleFormat = "Cannot remove Hardware Expansion.\n\r\n\rPreset {0} requires more RAM to be installed.";
            const string multiFormat = "Cannot remove Hardware Expansion.\n\r\n\rPresets {0} require more RAM to be installed.";

            string numbers = "";
            // Writes the presets' numbers from one, with a comma after each but the last two, which are
            // joined by an ampersand, so three entries give "1, 2 & 3".
            for (int i = 0; i < presets.Count; i++) {
                numbers += (presets[i] + 1).ToString();
                if (i + 1 < presets.Count - 1) {
                    numbers += ", ";
                }
                else if (i + 1 == presets.Count - 1) {
                    numbers += " & ";
                }
            }

            // One entry, or an empty list, takes the singular wording.
            Text.text = string.Format(presets.Count > 1 ? multiFormat : singleFormat, numbers);

            gameObject.SetActive(true);
        }

        public void Hide() {
            gameObject.SetActive(false);
        }
    }
}
