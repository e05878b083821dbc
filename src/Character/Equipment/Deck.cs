/*
 * The player's deck: the software and hardware owned, the software presets (lists of software
 * JmGuids) and the expansion slots that hold equipped hardware. A session works on an Instantiate
 * copy, on which Initialize runs once. RAM and bonus stats are the deck's own plus those of the
 * hardware in the available expansion slots; the Excluding/Including variants give the same sums
 * with one hardware taken out and/or one put in, for the previews of the hardware screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Utils;

namespace Code.Game.Character.Equipment
{
    [Serializable]
    public class Deck : JMScriptableObject
    {
        public string DeckId;
        public string DeckName;

        public Ram Ram = new Ram();
        public BonusStats BonusStats = new BonusStats(0, 0, 0, 0, 0, 0, 0);

        public int ExpansionSlotAmount = 1;
        public HardwareOrder HardwareOrder;

        public int CurrentActivePresetIndex;
        public List<SoftwarePreset> SoftwarePresets = new List<SoftwarePreset>();

        public List<BaseSoftware> AvailableSoftware = new List<BaseSoftware>();
        public List<BaseHardware> AvailableHardware = new List<BaseHardware>();
        public List<ExpansionSlot> ExpansionSlots = new List<ExpansionSlot>();

        /// <summary>
        /// Gives the session its own copies of the software, so levelling never changes the
        /// assets, makes sure there is a slot for each available expansion, and links each slot to
        /// its hardware by HardwareId (the link itself is not serialized).
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < AvailableSoftware.Count; i++)
            {
                AvailableSoftware[i] = Instantiate(AvailableSoftware[i]);
            }

            while (ExpansionSlots.Count < ExpansionSlotAmount)
            {
                ExpansionSlots.Add(new ExpansionSlot());
            }

            foreach (var expansionSlot in ExpansionSlots)
            {
                expansionSlot.BaseHardware = string.IsNullOrEmpty(expansionSlot.HardwareId)
                    ? null
                    : AvailableHardware.FirstOrDefault(h => h.JmGuid == expansionSlot.HardwareId);
            }
        }

        #region Software

        public List<BaseSoftware> GetSoftwareForCurrentPreset()
        {
            return GetSoftwareForPresetList(SoftwarePresets[CurrentActivePresetIndex].SoftwareGuids);
        }

        /// <summary>
        /// The owned software named by the guids, in the order of the guids.
        /// </summary>
        public List<BaseSoftware> GetSoftwareForPresetList(List<string> softwareGuids)
        {
            return softwareGuids
                .Select(guid => AvailableSoftware.FirstOrDefault(software => software.JmGuid == guid))
                .Where(software => software != null)
                .ToList();
        }

        /// <summary>
        /// The owned software that is not in the given preset, i.e. what could still be installed.
        /// </summary>
        public List<BaseSoftware> GetAvailableSoftwareForPresetList(List<string> softwareGuids)
        {
            return AvailableSoftware.Where(software => !softwareGuids.Contains(software.JmGuid)).ToList();
        }

        public bool HasSoftware(BaseSoftware software)
        {
            return AvailableSoftware.Any(s => s.JmGuid == software.JmGuid);
        }

        #endregion

        #region Ram

        public int CurrentTotalRamCostForPresetList(List<string> softwareGuids)
        {
            return GetSoftwareForPresetList(softwareGuids).Sum(software => software.RamCost);
        }

        public int AvailableRamForPresetList(List<string> softwareGuids)
        {
            return RamSize(true) - CurrentTotalRamCostForPresetList(softwareGuids);
        }

        public int RamSize(bool includeHardware)
        {
            return includeHardware ? RamSizeExcludingHardware(null) : Ram.Size;
        }

        public int RamSizeExcludingHardware(BaseHardware hardwareToExclude)
        {
            return Ram.Size + getEquippedHardware(hardwareToExclude).Sum(h => h.Ram.Size);
        }

        public int RamSizeIncludingHardware(BaseHardware hardwareToInclude)
        {
            return RamSize(true) + (hardwareToInclude != null ? hardwareToInclude.Ram.Size : 0);
        }

        public int RamSizeExcludingAndIncludingHardware(BaseHardware hardwareToExclude, BaseHardware hardwareToInclude)
        {
            return RamSizeExcludingHardware(hardwareToExclude) + (hardwareToInclude != null ? hardwareToInclude.Ram.Size : 0);
        }

        #endregion

        #region Bonus stats

        public BonusStats GetBonusStatsExcludingSpecifiedHardware(BaseHardware hardwareToExclude)
        {
            var bonusStats = new BonusStats().AddBonusStats(BonusStats);
            foreach (var hardware in getEquippedHardware(hardwareToExclude))
            {
                bonusStats = bonusStats.AddBonusStats(hardware.BonusStats);
            }

            return bonusStats;
        }

        public BonusStats GetBonusStatsIncludingSpecifiedHardware(BaseHardware hardwareToInclude)
        {
            return GetBonusStatsExcludingAndIncludingSpecifiedHardware(null, hardwareToInclude);
        }

        public BonusStats GetBonusStatsExcludingAndIncludingSpecifiedHardware(BaseHardware hardwareToExclude, BaseHardware hardwareToInclude)
        {
            var bonusStats = GetBonusStatsExcludingSpecifiedHardware(hardwareToExclude);
            return hardwareToInclude != null ? bonusStats.AddBonusStats(hardwareToInclude.BonusStats) : bonusStats;
        }

        public int GetAttackBonus(int statusEffectBonus)
        {
            return GetBonusStatsExcludingSpecifiedHardware(null).AttackBonus + statusEffectBonus;
        }

        public int GetAttackPercentBonus()
        {
            return GetBonusStatsExcludingSpecifiedHardware(null).AttackPercentBonus;
        }

        public int GetDefenseBonus()
        {
            return GetBonusStatsExcludingSpecifiedHardware(null).DefenseBonus;
        }

        public int GetDefensePercentBonus()
        {
            return GetBonusStatsExcludingSpecifiedHardware(null).DefenseBonusPercent;
        }

        public int GetMagicAttackBonus()
        {
            return GetBonusStatsExcludingSpecifiedHardware(null).MagicAttackBonus;
        }

        public int GetMagicDefenseBonus()
        {
            return GetBonusStatsExcludingSpecifiedHardware(null).MagicDefenseBonus;
        }

        public int GetMagicDefensePercentBonus()
        {
            return GetBonusStatsExcludingSpecifiedHardware(null).MagicDefenseBonusPercent;
        }

        #endregion

        #region Hardware

        /// <summary>
        /// The first ExpansionSlotAmount slots; any further slots are locked.
        /// </summary>
        public List<ExpansionSlot> GetAvailableExpansionSlots()
        {
            return ExpansionSlots.Take(ExpansionSlotAmount).ToList();
        }

        public List<BaseHardware> GetAvailableHardwareOrdered()
        {
            switch (HardwareOrder)
            {
                case HardwareOrder.Level:
                    return AvailableHardware.OrderByDescending(h => h.Level).ThenBy(h => h.GetLocalisedName()).ToList();
                case HardwareOrder.Alphabetical:
                    return AvailableHardware.OrderBy(h => h.GetLocalisedName()).ThenByDescending(h => h.Level).ToList();
            }

            return AvailableHardware.ToList();
        }

        public void SetToNextHardwareOrder()
        {
            var maxValue = Enum.GetValues(typeof(HardwareOrder)).Cast<int>().Max();
            var hardwareOrderValue = (int)HardwareOrder;
            HardwareOrder = hardwareOrderValue + 1 > maxValue ? 0 : (HardwareOrder)(hardwareOrderValue + 1);
        }

        public bool HasHardware(BaseHardware hardware)
        {
            return AvailableHardware.Any(h => h.JmGuid == hardware.JmGuid);
        }

        /// <summary>
        /// The hardware in the available slots, less the one to exclude: that very object if it is
        /// equipped, else one equipped copy of it.
        /// </summary>
        private List<BaseHardware> getEquippedHardware(BaseHardware hardwareToExclude)
        {
            var equippedHardware = GetAvailableExpansionSlots().Where(slot => slot.BaseHardware != null).Select(slot => slot.BaseHardware).ToList();
            if (hardwareToExclude != null)
            {
                var index = equippedHardware.FindIndex(h => ReferenceEquals(h, hardwareToExclude));
                if (index < 0)
                {
                    index = equippedHardware.FindIndex(h => h == hardwareToExclude);
                }

                if (index >= 0)
                {
                    equippedHardware.RemoveAt(index);
                }
            }

            return equippedHardware;
        }

        #endregion
    }
}
