/*
 * A slider with a second fill behind the main one that shows the value the bar had before a drop
 * (for example health just lost) and then runs down to the current value at DrainPerSecond of the
 * slider's range. ResetSecondaryFill makes it match the slider at once.
 */
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.Battle
{
    public class BattleSlider : JMMonoBehaviour
    {
        public Slider Slider;
        public Image SecondaryFill;
        public float DrainPerSecond = 0.5f;

        private float secondaryValue;

        public void Update()
        {
            resolveSlider();

            if (secondaryValue > Slider.value)
            {
                secondaryValue = Mathf.Max(Slider.value, secondaryValue - (Slider.maxValue - Slider.minValue) * DrainPerSecond * Time.deltaTime);
            }
            else
            {
                secondaryValue = Slider.value;
            }

            updateSecondaryFill();
        }

        public void ResetSecondaryFill()
        {
            resolveSlider();
            secondaryValue = Slider.value;
            updateSecondaryFill();
        }

        private void resolveSlider()
        {
            if (Slider == null)
            {
                Slider = GetComponent<Slider>();
            }
        }

        private void updateSecondaryFill()
        {
            var range = Slider.maxValue - Slider.minValue;
            SecondaryFill.fillAmount = range > 0f ? (secondaryValue - Slider.minValue) / range : 0f;
        }
    }
}
