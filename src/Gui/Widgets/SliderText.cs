/*
 * Copies a Slider's current value into a Text label every frame, using the default ToString
 * formatting.
 */
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets
{
    public class SliderText : JMMonoBehaviour
    {
        public Text Text;
        public Slider Slider;

        public void Update()
        {
            Text.text = Slider.value.ToString();
        }
    }
}
