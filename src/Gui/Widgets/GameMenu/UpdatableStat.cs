/*
 * Shows a stat's current value next to a preview of a new value, marked with a plus or minus icon.
 * SetStat sets the baseline and hides the preview. UpdateStat compares a candidate value against
 * the baseline. UpdateStatEvent messages reach the same comparison, but only those whose StatType
 * matches this widget.
 */
using Code.Events.EventTypes.Gui;
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu {
    public class UpdatableStat : JMMonoBehaviour {
        public StatType StatType;
        public int OriginalValue;
        public Text OriginalValueText;
        public Text NewValueText;
        public Image PlusImage;
        public Image MinusImage;
        public Material NormalMaterial;
        public Material PlusMaterial;
        public Material MinusMaterial;

        public void Awake() {
            AddListener<UpdateStatEvent>(UpdateStat);
            NewValueText.gameObject.SetActive(false);
            PlusImage.gameObject.SetActive(false);
            MinusImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// OriginalValue becomes the baseline that later UpdateStat calls compare against.
        /// </summary>
        public void SetStat(int newValue, string format = "") {
            NewValueText.gameObject.SetActive(false);
            PlusImage.gameObject.SetActive(false);
            MinusImage.gameObject.SetActive(false);
            OriginalValue = newValue;
            OriginalValueText.text = newValue.ToString(format);
            OriginalValueText.material = NormalMaterial;
        }

        /// <summary>
        /// With an OriginalValue of 10, a value of 12 shows the plus icon and PlusMaterial. A value
        /// of 8 shows the minus icon and MinusMaterial. A value of 10 hides the preview and icons.
        /// </summary>
        public void UpdateStat(int newValue, string format = "") {
            NewValueText.text = newValue.ToString(format);
            if (newValue > OriginalValue) {
                PlusImage.gameObject.SetActive(true);
                MinusImage.gameObject.SetActive(false);
                NewValueText.material = PlusMaterial;
                NewValueText.gameObject.SetActive(true);

            } else if(newValue < OriginalValue) {
                PlusImage.gameObject.SetActive(false);
                MinusImage.gameObject.SetActive(true);
                NewValueText.material = MinusMaterial;
                NewValueText.gameObject.SetActive(true);
            } else {
                OriginalValueText.material = NormalMaterial;
                PlusImage.gameObject.SetActive(false);
                MinusImage.gameObject.SetActive(false);
                NewValueText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The event path always uses the default number format.
        /// </summary>
        public void UpdateStat(UpdateStatEvent updateStatEvent) {
            if (updateStatEvent.StatType == StatType) {
                UpdateStat(updateStatEvent.NewValue);
            }
        }
    }
}
