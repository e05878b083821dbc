/*
 * Holds a software reference plus the name and RAM cost labels shown for it, with no behaviour of
 * its own.
 */
using Code.Game.Character.Equipment.Software;
using Code.Utils;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class CurrentSoftwareSelectable : JMMonoBehaviour
    {
        public BaseSoftware Software;
        public Text Name;
        public Text RamCost;
    }
}
