/*
 * Fills the player stats panel from a PlayerCharacter: name, level, money, health, magic, bonus
 * move meter and XP. Every widget is optional and is skipped when unassigned, so differently built
 * panels can share this component. Each slider gets its maximum and value, and then its
 * BattleSlider secondary fill is reset.
 */
using Code.Game.Battle.Rewards;
using Code.Game.Character;
using Code.Game.Gui.Widgets.Battle;
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class MenuPlayerPanel : JMMonoBehaviour
    {
        public Text PlayerName;
        public Text Level;
        public Text Money;
        public Slider HealthSlider;
        public Slider MagicSlider;
        public Slider BonusMoveSlider;
        public Slider XPSlider;
        public Text HealthText;
        public Text MagicText;
        public Text XPText;

        public void UpdatePlayerStats(PlayerCharacter playerCharacter)
        {
            if (PlayerName != null)
            { 
                PlayerName.text = playerCharacter.Name;
            }

            if (Level != null)
            {
                Level.text = playerCharacter.BaseStats.Level.ToString();
            }

            if (Money != null)
            {
                // "c" is a literal prefix, and N0 adds group separators with no decimals in the
                // current culture, so 12345 becomes "c12,345" under an English culture.
                Money.text = string.Format("c{0:N0}", playerCharacter.Money);
            }

            updateSlider(HealthSlider, playerCharacter.Health, playerCharacter.HealthMax);
            updateText(HealthText, playerCharacter.Health, playerCharacter.HealthMax);
            
            updateSlider(MagicSlider, playerCharacter.Magic, playerCharacter.MagicMax);
            updateText(MagicText, playerCharacter.Magic, playerCharacter.MagicMax);
            
            // The bonus move meter has a slider only, with no text, and its maximum is the shared
            // CharacterSheet constant.
            updateSlider(BonusMoveSlider, playerCharacter.BonusMoveMeter, CharacterSheet.BonusMoveMeterMax);

            // XP is shown only when both the slider and its text are assigned.
            if (XPSlider != null && XPText != null)
            {
                // Progress is the experience earned past the total needed for the current level,
                // and the requirement is the XP needed for the next level. For example, if the
                // level total is 100, Experience is 130 and the next level needs 50, the display
                // shows 30/50.
                float levelProgress = playerCharacter.BaseStats.Experience - Leveller.GetPlayerTotalXPForLevel(playerCharacter.BaseStats.Level);
                float levelRequirement = Leveller.GetPlayerXPForLevel(playerCharacter.BaseStats.Level + 1);

                updateSlider(XPSlider, levelProgress, levelRequirement);
                updateText(XPText, levelProgress, levelRequirement);
            }
        }

        private void updateSlider(Slider slider, float value, float max)
        {
            if (slider != null)
            {
                slider.maxValue = max;
                slider.value = value;
                // Every slider passed here must carry a BattleSlider component; otherwise
                // GetComponent returns null and this line throws a NullReferenceException.
                slider.GetComponent<BattleSlider>().ResetSecondaryFill();
            }
        }

        private void updateText(Text text, float value, float max)
        {
            if (text != null)
            {
                // The values are floats, so whole numbers print as "30/50" and fractional values
                // print with their decimals.
                text.text = string.Format("{0}/{1}", value, max);
            }
        }
    }
}
