/*
 * Deck list entry that stores a deck's id and display name and shows the name in its label.
 */
using Code.Game.Character.Equipment;
using Code.Utils;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class DeckSelectable : JMMonoBehaviour
    {
        public string DeckId;
        public string DeckName;
        public Deck Deck;
        public Text Text;

        /// <summary>
        /// Text must already be assigned, because the label is written at once; the Deck field is
        /// left untouched.
        /// </summary>
        public void Initialize(string deckId, string deckName)
        {
            DeckId = deckId;
            DeckName = deckName;
            Text.text = DeckName;
        }
    }
}
