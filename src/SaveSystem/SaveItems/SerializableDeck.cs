/*
 * Saved form of a deck, filled from a live Deck by Populate. Software is stored with its power and
 * stats, and hardware only as JmGuid strings. Presets, bonus stats and expansion slots are stored
 * as the objects themselves, and SessionDataFactory.CreateDeck reads them back in the same shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Code.Game.Character;
using Code.Game.Character.Equipment;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;

namespace Code.Game.SaveSystem.SaveItems
{
    [Serializable]
    public class SerializableDeck
    {
        public string JmGuid;
        
        public string DeckId;
        public string DeckName;
        /// <summary>
        /// These defaults remain only when a loaded file lacks the field, since Populate overwrites
        /// them.
        /// </summary>
        public BonusStats BonusStats = new BonusStats(0, 0, 0, 0, 0, 0, 0);
        
        public int ExpansionSlotAmount = 1;
        public HardwareOrder HardwareOrder;
        public int CurrentActivePresetIndex;
        public List<SoftwarePreset> SoftwarePresets = new List<SoftwarePreset>();
        
        public List<SerializableBaseSoftware> AvailableSoftware = new List<SerializableBaseSoftware>();
        public List<string> AvailableHardware = new List<string>();
        public List<ExpansionSlot> ExpansionSlots = new List<ExpansionSlot>();

        public void Populate(Deck deck)
        {
            JmGuid = deck.JmGuid;
            DeckId = deck.DeckId;
            DeckName = deck.DeckName;

            BonusStats = deck.BonusStats;
            ExpansionSlotAmount = deck.ExpansionSlotAmount;
            
            HardwareOrder = deck.HardwareOrder;
            CurrentActivePresetIndex = deck.CurrentActivePresetIndex;
            SoftwarePresets = deck.SoftwarePresets;
            
            // Appends rather than replaces, so each call adds the deck's software again;
            // SerializablePlayerCharacter calls Populate once, on a new instance.
            foreach (var baseSoftware in deck.AvailableSoftware)
            {
                var serializableBaseSoftware = new SerializableBaseSoftware
                {
                    JmGuid = baseSoftware.JmGuid,
                    Power = baseSoftware.Power,
                    SoftwareStats = baseSoftware.SoftwareStats
                };
                
                AvailableSoftware.Add(serializableBaseSoftware);
            }
            
            AvailableHardware = deck.AvailableHardware.Select(bh => bh.JmGuid).ToList();
            // Each slot keeps its HardwareId, which CreateDeck later uses to link the slot back to
            // its hardware.
            ExpansionSlots = deck.ExpansionSlots;
        }
    }
}
