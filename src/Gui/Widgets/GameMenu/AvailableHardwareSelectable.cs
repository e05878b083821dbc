/*
 * List entry for one hardware piece in the game menu: it holds the hardware reference, its name
 * and RAM cost labels, and its own Selectable.
 */
using Code.Game.Character.Equipment.Hardware;
using Code.Utils;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class AvailableHardwareSelectable : JMMonoBehaviour
    {
        public BaseHardware Hardware;
        public Selectable Selectable;
        public Text Name;
        public Text RamCost;

        public void Awake()
        {
            // Runs on Awake, so any Selectable assigned in the Inspector is replaced by the one on
            // this GameObject.
            Selectable = GetComponent<Selectable>();
        }
    }
}
