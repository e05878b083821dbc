/*
 * Animates an end-of-battle XP and money reward for one character. InitializePanel draws the
 * starting totals, builds the LevelUp coroutine and starts it at once. Each frame, LevelUp turns
 * elapsed time into a 0–100 percentage. incrementStats then adds that share of receivedXP and
 * receivedMoney to the starting values and redraws through UpdateGuiElements, which detects level
 * changes, swaps the level material and drives LevelStatsPanel. CompleteLevelUp stops the
 * coroutine and jumps to the final totals; either path sets hasFinishedLevellingUp, which callers
 * poll through HasFinishedLevellingUp.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using Code.Game.Battle.Rewards;
using Code.Game.Character;
using Code.Game.Gui.Widgets.Battle;

namespace Code.Game.Gui.Widgets
{
    public class GenericXPPanel : MonoBehaviour
    {
        public Text NameText;
        public Slider XPSlider;
        public Text LevelText;
        public Text XPText;
        public Text MoneyText;
        public LevelStatsPanel LevelStatsPanel;
        public Material NormalMaterial;
        public Material LevelledMaterial;

        /// <summary>
        /// Holds the coroutine instance so CompleteLevelUp can stop the same one. It is assigned
        /// only in InitializePanel, so that must run before StartLevelUp or CompleteLevelUp.
        /// </summary>
        protected IEnumerator LevelUpCoroutine;
        protected int currentTotalXP;
        protected int receivedXP;
        protected int startingLevel;
        /// <summary>
        /// The last level drawn. It starts at startingLevel, so the first redraw in InitializePanel
        /// plays no level-up sound.
        /// </summary>
        protected int levelDuringLevelUp;
        protected int currentMoney;
        protected int receivedMoney;
        /// <summary>
        /// Seconds elapsed in the animation, accumulated by LevelUp each frame.
        /// </summary>
        protected float animationTime;
        protected float animationTimeMax = 3.0f;
        protected bool hasFinishedLevellingUp;
        protected bool hasLevelledUp;

        public virtual void InitializePanel(string name, int currentTotalXP, int receivedXP,
                                        int currentMoney, int receivedMoney, BaseStats baseStats)
        {
            if (NameText != null)
            {
                NameText.text = name;
            }
            if (LevelText != null)
            {
                LevelText.text = Leveller.GetPlayerLevelForXP(currentTotalXP).ToString();
            }
            if(NormalMaterial != null)
            {
                LevelText.material = NormalMaterial;
            }
            this.currentTotalXP = currentTotalXP;
            this.receivedXP = receivedXP;
            MoneyText.text = getMoneyString(currentMoney);
            this.currentMoney = currentMoney;
            this.receivedMoney = receivedMoney;

            // The baseline level that the material swap and the level-up sound compare against.
            startingLevel = Leveller.GetPlayerLevelForTotalXP(currentTotalXP);
            levelDuringLevelUp = startingLevel;

            UpdateGuiElements(currentTotalXP);

            // Min caps the value at 3 and Max then raises it back to 3, so the duration is 3
            // seconds for any receivedXP.
            animationTimeMax = Mathf.Max(Mathf.Min(receivedXP / 300.0f, 3.0f), 3.0f);

            LevelStatsPanel.SetStatsForLevel(Leveller.GetPlayerLevelForTotalXP(currentTotalXP));

            BattleSlider battleSlider = XPSlider.GetComponent<BattleSlider>();
            if(battleSlider != null)
            {
                battleSlider.ResetSecondaryFill();
            }

            // The iterator is created and stored before starting, so StopCoroutine later receives
            // the same instance that is running.
            LevelUpCoroutine = LevelUp();
            StartLevelUp();
        }

        public void StartLevelUp()
        {
            StartCoroutine(LevelUpCoroutine);
        }

        public void CompleteLevelUp()
        {
            StopCoroutine(LevelUpCoroutine);
            UpdateGuiElements(currentTotalXP + receivedXP);
            if (MoneyText != null) MoneyText.text = getMoneyString(currentMoney + receivedMoney);
            hasFinishedLevellingUp = true;
        }

        public bool HasFinishedLevellingUp()
        {
            return hasFinishedLevellingUp;
        }

        protected IEnumerator LevelUp()
        {
            while (animationTime < animationTimeMax)
            {
                animationTime += Time.deltaTime;

                // Example: with a 3 second duration, 1.5 s elapsed gives 50. On the last frame
                // animationTime may overshoot, and the Min holds the result at 100.
                float percentComplete = Mathf.Min(animationTime / animationTimeMax, 1f) * 100;

                incrementStats(percentComplete);

                yield return null;
            }

            hasFinishedLevellingUp = true;
        }

        protected void incrementStats(float percentComplete)
        {
            // Integer truncation: receivedXP 250 at 50% gives (int)(2.5*50)=125, and at 100% the
            // full amount is reached.
            int xpIncrease = (int)(receivedXP / 100.0f * percentComplete);
            UpdateGuiElements(currentTotalXP + xpIncrease);

            if (MoneyText != null)
            {
                int moneyIncrease = (int)(receivedMoney / 100.0f * percentComplete);
                MoneyText.text = getMoneyString(currentMoney + moneyIncrease);
            }

            // The gain sound is requested on every animation frame, at low priority.
            AudioController.Instance.PlayGuiSfx(GuiSFX.GainXp, GuiSFXPriority.Low);
        }

        protected virtual void UpdateGuiElements(int totalXp)
        {
            int currentLevel = Leveller.GetPlayerLevelForTotalXP(totalXp);

            int xpForNextLevel = Leveller.GetPlayerXPForLevel(currentLevel + 1);
            int totalXpForNextLevel = Leveller.GetPlayerTotalXPForLevel(currentLevel + 1);

            // Once any level other than the starting one is reached, the material stays switched;
            // nothing here restores NormalMaterial.
            if( LevelledMaterial != null && currentLevel != startingLevel)
            {
                LevelText.material = LevelledMaterial;
            }

            if(levelDuringLevelUp != currentLevel)
            {
                levelDuringLevelUp = currentLevel;
                AudioController.Instance.PlayGuiSfx(GuiSFX.Levelup, GuiSFXPriority.High);
            }

            LevelText.text = currentLevel.ToString();

            // Shows progress within the current level as totalXp minus (totalXpForNextLevel −
            // xpForNextLevel). For example, xpForNextLevel 200, totalXpForNextLevel 500 and
            // totalXp 400 give "100/200", and the slider below uses the same numbers.
            XPText.text = string.Format("{0}/{1}", (xpForNextLevel - totalXpForNextLevel) + totalXp, xpForNextLevel);

            XPSlider.maxValue = xpForNextLevel;
            XPSlider.value = (xpForNextLevel - totalXpForNextLevel) + totalXp;

            LevelStatsPanel.UpdateStatsForLevel(currentLevel);
        }

        protected string getMoneyString(int value)
        {
            // "N0" adds group separators and no decimals, so 12345 becomes "c12,345" under an
            // English culture.
            return string.Format("c{0:N0}", value);
        }
    }
}
