/*
 * Fills six stat widgets with StatLeveller values for a given level. SetStatsForLevel sets their
 * baseline once, from the starting level. UpdateStatsForLevel is then called with the level
 * currently drawn, which GenericXPPanel does on every redraw while XP rises. Every call passes an
 * empty string as the second argument.
 */
using Code.Utils;
using UnityEngine;
using UnityEngine.UI;

using Code.Game.Battle.Rewards;
using Code.Game.Character;
using Code.Game.Gui.Widgets.GameMenu;

namespace Code.Game.Gui.Widgets
{
    public class LevelStatsPanel : MonoBehaviour
    {
        public UpdatableStat StrengthItem;
        public UpdatableStat VitalityItem;
        public UpdatableStat SpiritItem;
        public UpdatableStat DexterityItem;
        public UpdatableStat MagicItem;
        public UpdatableStat LuckItem;

        public void SetStatsForLevel(int level)
        {
            StrengthItem.SetStat(StatLeveller.GetStatForLevel(StatNames.Strength, level), "");
            VitalityItem.SetStat(StatLeveller.GetStatForLevel(StatNames.Vitality, level), "");
            SpiritItem.SetStat(StatLeveller.GetStatForLevel(StatNames.Spirit, level), "");
            DexterityItem.SetStat(StatLeveller.GetStatForLevel(StatNames.Dexterity, level), "");
            MagicItem.SetStat(StatLeveller.GetStatForLevel(StatNames.Magic, level), "");
            LuckItem.SetStat(StatLeveller.GetStatForLevel(StatNames.Luck, level), "");
        }

        /// <summary>
        /// This runs on every animation frame from GenericXPPanel.UpdateGuiElements, so it repeats
        /// even when the level has not changed.
        /// </summary>
        public void UpdateStatsForLevel(int level)
        {
            StrengthItem.UpdateStat(StatLeveller.GetStatForLevel(StatNames.Strength, level), "");
            VitalityItem.UpdateStat(StatLeveller.GetStatForLevel(StatNames.Vitality, level), "");
            SpiritItem.UpdateStat(StatLeveller.GetStatForLevel(StatNames.Spirit, level), "");
            DexterityItem.UpdateStat(StatLeveller.GetStatForLevel(StatNames.Dexterity, level), "");
            MagicItem.UpdateStat(StatLeveller.GetStatForLevel(StatNames.Magic, level), "");
            LuckItem.UpdateStat(StatLeveller.GetStatForLevel(StatNames.Luck, level), "");
        }
    }
}
