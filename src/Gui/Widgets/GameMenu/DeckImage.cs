/*
 * Asset that pairs a deck id string with the sprite shown for that deck.
 */
using UnityEngine;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class DeckImage : ScriptableObject
    {
        public string DeckId;
        public Sprite Sprite;
    }
}
