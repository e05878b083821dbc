/*
 * Holds the content object associated with a game menu option button.
 */
using UnityEngine;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class GameMenuOptionButton : MonoBehaviour
    {
        public GameObject Content;
    }
}
