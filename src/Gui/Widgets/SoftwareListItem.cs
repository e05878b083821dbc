/*
 * Shows one software entry's name and RAM cost in a list row, and keeps the item alongside an
 * Index field.
 */
using Code.Game.Character.Equipment.Software;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets
{
    public class SoftwareListItem : MonoBehaviour
    {
        public Selectable Selectable;
        public Text Name;
        public Text RamCost;
        public BaseSoftware Software;
        public int Index;

        public void SetInfo(BaseSoftware software)
        {
            if (software != null)
            {
                Software = software;
                Name.text = software.GetLocalisedName();
                RamCost.text = software.RamCost.ToString();
            }
            else
            {
                // Clearing Software means the row no longer refers to the previous item; the name
                // shows "None".
                Software = null;
                Name.text = "None";
                RamCost.text = string.Empty;
            }
        }
    }
}
