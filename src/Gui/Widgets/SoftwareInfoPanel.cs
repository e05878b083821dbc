/*
 * Fills up to four optional text fields with a software item's localised name, RAM cost, mana cost
 * and description, or with a dash when given null. Each field is null-checked on its own, so a
 * panel may wire only some of them.
 */
using Code.Game.Character.Equipment.Software;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets
{
    public class SoftwareInfoPanel : MonoBehaviour
    {
        public Text Name;
        public Text RamCost;
        public Text ManaCost;
        public Text Description;

        /// <summary>
        /// Kept as a forwarding alias; callers still compile but get a warning that points to
        /// Initialize.
        /// </summary>
        [System.Obsolete("SetInfo is deprecated, please use Initialize instead.")]
        public void SetInfo(BaseSoftware software)
        {
            this.Initialize(software);
        }

        public void Initialize(BaseSoftware software)
        {
            // Null software writes "-" to every wired field rather than leaving the previous
            // item's values showing.
            if (software != null)
            {
                if (Name != null)
                {
                    Name.text = software.GetLocalisedName();
                }

                if (RamCost != null)
                {
                    RamCost.text = software.RamCost.ToString();
                }

                if (ManaCost != null)
                {
                    ManaCost.text = software.ManaCost.ToString();
                }

                if (Description != null)
                {
                    Description.text = software.GetLocalisedDescription();
                }
            }
            else
            {
                if (Name != null)
                {
                    Name.text = "-";
                }

                if (RamCost != null)
                {
                    RamCost.text = "-";
                }

                if (ManaCost != null)
                {
                    ManaCost.text = "-";
                }

                if (Description != null)
                {
                    Description.text = "-";
                }
            }
        }
    }
}
