/*
 * Labels a software slot button with an item's name and RAM cost, and keeps the item in the public
 * Software field. There are two empty looks: SetNotInstalled writes "Null" and SetNull writes "X".
 * Both clear the cost and hide the RAM label.
 */
using Code.Game.Character.Equipment.Software;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets
{
    public class SoftwareInstallButton : MonoBehaviour
    {
        public Text Name;
        public Text RamCost;
        public Text RamLabel;
        public Selectable Selectable;
        public BaseSoftware Software;

        public void SetSoftware(BaseSoftware software)
        {
            if (software != null)
            {
                Software = software;
                Name.text = Software.GetLocalisedName();
                RamCost.text = Software.RamCost.ToString();
                RamLabel.gameObject.SetActive(true);
            }
            else
            {
                // Passing null gives the "Null" label, not the "X" label from SetNull.
                SetNotInstalled();
            }
        }

        public void SetNotInstalled()
        {
            Software = null;
            Name.text = "Null";
            RamCost.text = "";
            RamLabel.gameObject.SetActive(false);
        }

        public void SetNull()
        {
            Software = null;
            Name.text = "X";
            RamCost.text = "";
            RamLabel.gameObject.SetActive(false);
        }
    }
}
