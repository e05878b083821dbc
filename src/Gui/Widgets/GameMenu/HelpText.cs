/*
 * Shows one help line: a non-empty string is written to the Text and the object is shown, while an
 * empty string hides it.
 */
using Code.Utils;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class HelpText : JMMonoBehaviour
    {
        public Text Text;

        public void SetText(string text)
        {
            if(text != string.Empty)
            {
                Text.text = text;
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
