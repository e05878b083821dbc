/*
 * Writes to the Text on its object, cutting a value longer than MaxCharacters down to fit and
 * ending it with "...", so that a long line stays on one list entry.
 */
using Code.Utils;
using UnityEngine.UI;

namespace Code.Game.Gui.Behaviours
{
    public class TruncatableText : JMMonoBehaviour
    {
        public const string Ellipsis = "...";

        public Text Text;
        public int MaxCharacters = 32;

        public string text
        {
            get
            {
                return getText().text;
            }
            set
            {
                var fullText = value ?? string.Empty;
                getText().text = fullText.Length > MaxCharacters
                    ? fullText.Substring(0, System.Math.Max(0, MaxCharacters - Ellipsis.Length)) + Ellipsis
                    : fullText;
            }
        }

        private Text getText()
        {
            if (Text == null)
            {
                Text = GetComponent<Text>();
            }

            return Text;
        }
    }
}
