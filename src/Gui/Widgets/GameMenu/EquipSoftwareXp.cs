/*
 * Fills a software's level label and XP bar, or shows placeholders when no software is given.
 */
using Code.Game.Character.Equipment.Software;
using Code.Game.Battle.Rewards;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class EquipSoftwareXp : MonoBehaviour
    {
        public Text XpText;
        public Text LevelText;
        public Slider XpSlider;

        public void SetXp(BaseSoftware baseSoftware)
        {
            if(baseSoftware != null){
                int currentTotalXP = baseSoftware.SoftwareStats.Experience;
                int currentLevel = Leveller.GetSoftwareLevelForTotalXP(baseSoftware, currentTotalXP);

                int XPToLevelFromCurrent = Leveller.GetSoftwareXPForLevel(currentLevel + 1);
                int XPAtStartOfCurrentLevel = Leveller.GetSoftwareTotalXPForLevel(currentLevel + 1);

                // Subtracts the next-level total from the step size and adds the current total XP.
                // For example, with 250 total XP, a next-level total of 300 and a step of 100,
                // this gives 100 - 300 + 250 = 50, so the bar reads 50/100.
                int XPInCurrentLevel = XPToLevelFromCurrent - XPAtStartOfCurrentLevel + currentTotalXP;


                XpText.text = string.Format("{0}/{1}", XPInCurrentLevel, XPToLevelFromCurrent);
                XpSlider.maxValue = XPToLevelFromCurrent;
                XpSlider.value = XPInCurrentLevel;
                // The label shows currentLevel + 1, the same level value that was passed to the
                // two Leveller lookups above.
                LevelText.text = (currentLevel + 1).ToString();

            }else
            {
                // The slider max is set to 100, not 0, so an empty bar still has a valid range.
                XpText.text = "-/-";
                XpSlider.maxValue = 100;
                XpSlider.value = 0;
                LevelText.text = "~";
            }
        }
    }
}
