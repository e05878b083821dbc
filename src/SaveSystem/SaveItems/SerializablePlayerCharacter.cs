/*
 * Saved form of the player character, filled from the live character by Populate. Plain stats and
 * tutorial flags are copied directly. The deck, inventory, bonus software and objectives are each
 * turned into their own serializable forms, which CreatePlayerCharacter reads back.
 */
using System;
using System.Collections.Generic;
using Code.Game.Character;
using Code.Game.Character.Equipment.Software;

namespace Code.Game.SaveSystem.SaveItems
{
    [Serializable]
    public class SerializablePlayerCharacter
    {
        public string JmGuid;
        public string NameLong;

        /// <summary>
        /// These defaults remain only when a loaded file lacks the field, since Populate overwrites
        /// every one of them.
        /// </summary>
        public int Health = 100;
        public int HealthMax = 100;
        public int Magic = 100;
        public int MagicMax = 100;
        public float BonusMoveMeter = 0.0f;
        public int Money = 0;
        public BaseStats BaseStats = new BaseStats(0, 0, 0, 0, 0, 0, 0, 0);

        public bool ShowSoftwareTutorial = true;
        public bool ShowHardwareTutorial = true;
        public bool ShowBattleTutorial = true;
        public bool ShowEncounterTutorial = true;

        public SerializableDeck SerializableDeck = new SerializableDeck();
        public List<SerializableBaseSoftware> SerializableBonusSoftware = new List<SerializableBaseSoftware>();
        /// <summary>
        /// Has no initialiser, so it stays null until Populate runs.
        /// </summary>
        public SerializableInventory SerializableInventory;
        public List<SerializableObjective> Objectives = new List<SerializableObjective>();
        
        public void Populate(PlayerCharacter playerCharacter)
        {
            JmGuid = playerCharacter.JmGuid;
            NameLong = playerCharacter.NameLong;
            Health = playerCharacter.Health;
            HealthMax = playerCharacter.HealthMax;
            Magic = playerCharacter.Magic;
            MagicMax = playerCharacter.MagicMax;
            BonusMoveMeter = playerCharacter.BonusMoveMeter;
            Money = playerCharacter.Money;
            BaseStats = playerCharacter.BaseStats;

            ShowSoftwareTutorial = playerCharacter.ShowSoftwareTutorial;
            ShowHardwareTutorial = playerCharacter.ShowHardwareTutorial;
            ShowBattleTutorial = playerCharacter.ShowBattleTutorial;
            ShowEncounterTutorial = playerCharacter.ShowEncounterTutorial;
            
            // A new instance each time, so the deck's appending Populate never sees software from
            // an earlier call.
            SerializableDeck = new SerializableDeck();
            SerializableDeck.Populate(playerCharacter.Deck);
            
            // Bonus software and objectives are appended to the existing lists, so unlike the deck
            // and inventory they grow if Populate is called twice on the same object.
            foreach (var baseSoftware in playerCharacter.BonusSoftware)
            {
                var serializableBaseSoftware = new SerializableBaseSoftware();
                serializableBaseSoftware.Populate(baseSoftware);
                SerializableBonusSoftware.Add(serializableBaseSoftware);
            }

            SerializableInventory = new SerializableInventory();
            SerializableInventory.Populate(playerCharacter.Inventory);

            // Only the GUID and completion flag are kept; all other objective data comes back from
            // the asset on load.
            foreach (var objective in playerCharacter.Objectives)
            {
                var serializableObjective = new SerializableObjective();
                serializableObjective.JmGuid = objective.JmGuid;
                serializableObjective.Complete = objective.Complete;
                Objectives.Add(serializableObjective);
            }
        }
    }
}
