/*
 * Shows one stat value and colours it against a stored baseline. SetStat records the baseline and
 * shows it in the normal material. UpdateStat then marks a higher value with "+" and the plus
 * material, a lower value with the minus material, and an equal value with the normal material.
 */
using Code.Events.EventTypes.Gui;
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class NewHardwareUpdatableStat : JMMonoBehaviour
    {
        public StatType StatType;
        public int OriginalValue;
        public Text ValueText;
        public Material NormalMaterial;
        public Material PlusMaterial;
        public Material MinusMaterial;
        
        public void SetStat(int newValue)
        {
            OriginalValue = newValue;
            ValueText.material = NormalMaterial;
            ValueText.text = newValue.ToString();
        }

        public void UpdateStat(int newValue)
        {
            // With a baseline of 5, a value of 7 shows "+7" in the plus material, 3 shows "3" in
            // the minus material and 5 shows "5" in the normal material. Only the higher case also
            // activates the text object.
            if (newValue > OriginalValue)
            {
                ValueText.text = string.Format("+{0}", newValue.ToString());
                ValueText.material = PlusMaterial;
                
                ValueText.gameObject.SetActive(true);
                
            }
            else if (newValue < OriginalValue)
            {
                ValueText.text = newValue.ToString();
                ValueText.material = MinusMaterial;
            }
            else
            {
                ValueText.text = newValue.ToString();
                ValueText.material = NormalMaterial;
            }
        }
    }
}
