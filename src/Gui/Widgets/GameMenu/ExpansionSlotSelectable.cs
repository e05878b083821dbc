/*
 * Marks an expansion slot in the menu, carrying its slot and a hardware id. Awake replaces the
 * Selectable, child Text and Animator references with the components found on the object.
 */
using Code.Game.Character.Equipment.Hardware;
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class ExpansionSlotSelectable : JMMonoBehaviour
    {
        public Selectable Selectable;
        public Text Text;
        public int HardwareId;
        public ExpansionSlot ExpansionSlot;

        public void Awake()
        {
            Text = GetComponentInChildren<Text>();
            Selectable = GetComponent<Selectable>();

            Animator = GetComponent<Animator>();
        }
    }
}
