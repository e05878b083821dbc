/*
 * Animates the XP gained by one software item on top of GenericXPPanel, which supplies the texts,
 * slider, materials and level-up fields. InitializePanel records the item's total XP and the
 * amount received, and fixes the starting level. It then draws the starting bar, sets the
 * animation time from the received amount and hands the LevelUp coroutine to StartLevelUp.
 * UpdateGuiElements redraws the level, text and bar for a given total XP. Past the max level's XP
 * the bar reads "MAX!", and a level-up sound plays once per new level.
 */
using System.Collections;
using Code.Game.Battle.Rewards;
using Code.Game.Character.Equipment.Software;
using Code.Game.Gui.Widgets.Battle;
using Code.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Code.Game.Gui.Widgets
{
    public class SoftwareXPPanel : GenericXPPanel
    {
        private BaseSoftware software;

        public void InitializePanel(BaseSoftware software, int receivedXP)
        {
            this.software = software;
            this.NameText.text = software.GetLocalisedName();
            // Levels are zero-based here; the display adds 1, so level index 0 shows as 1.
            this.LevelText.text = (Leveller.GetSoftwareLevelForXP(software.SoftwareStats.Experience) + 1).ToString();

            if (this.NormalMaterial != null)
            {
                this.LevelText.material = this.NormalMaterial;
            }

            currentTotalXP = software.SoftwareStats.Experience;
            this.receivedXP = receivedXP;
            startingLevel = Leveller.GetSoftwareLevelForTotalXP(software, currentTotalXP);
            UpdateGuiElements(currentTotalXP);
            // Example: 250 XP received gives an animationTimeMax of 2.5.
            animationTimeMax = receivedXP / 100f;

            if (LevelStatsPanel != null)
            {
                LevelStatsPanel.UpdateStatsForLevel(startingLevel);
            }

            // Waits one frame before resetting the BattleSlider's secondary fill, which runs after
            // the slider values set above.
            base.StartCoroutine(waitOneFrameToUpdateSecondaryFill());

            LevelUpCoroutine = LevelUp();
            this.StartLevelUp();
        }

        protected override void UpdateGuiElements(int totalXp)
        {
            var currentLevel = Leveller.GetSoftwareLevelForTotalXP(software, totalXp);

            if ((this.LevelledMaterial != null) && (currentLevel != startingLevel))
            {
                this.LevelText.material = this.LevelledMaterial;
            }

            // Totals up to the max level's cumulative XP show progress within a level; anything
            // above it is drawn as a full bar.
            if (totalXp <= Leveller.GetSoftwareTotalXPForLevel(software.SoftwareStats.MaxLevel))
            {
                var xpForNextLevel = Leveller.GetSoftwareXPForLevel(currentLevel + 1);
                var totalXPNextLevel = Leveller.GetSoftwareTotalXPForLevel(currentLevel + 1);

                // xpForNextLevel - totalXPNextLevel + totalXp is the XP earned into the current
                // level. Example: if the next level needs 300 and is reached at a cumulative 1000,
                // a total of 850 shows 150/300.
                XPText.text = string.Format("{0}/{1}", xpForNextLevel - totalXPNextLevel + totalXp, xpForNextLevel);

                XPSlider.maxValue = xpForNextLevel;
                XPSlider.value = xpForNextLevel - totalXPNextLevel + totalXp;
            }
            else
            {
                if (this.LevelledMaterial != null)
                {
                    this.LevelText.material = this.LevelledMaterial;
                    this.XPText.material = this.LevelledMaterial;
                }

                // levelDuringLevelUp limits the sound to one play per level, even though later
                // updates keep landing in this branch.
                if (levelDuringLevelUp != currentLevel)
                {
                    levelDuringLevelUp = currentLevel;
                    SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Levelup, GuiSFXPriority.High);
                }


                XPText.text = "MAX!";
                XPSlider.value = XPSlider.maxValue;
            }

            // Replaces the plain number set in InitializePanel with a "Lvl" prefix.
            LevelText.text = string.Format("Lvl {0}", (currentLevel + 1).ToString());
        }

        private IEnumerator waitOneFrameToUpdateSecondaryFill()
        {
            yield return null;

            var battleSlider = XPSlider.GetComponent<BattleSlider>();

            if (battleSlider != null) battleSlider.ResetSecondaryFill();
        }
    }
}
