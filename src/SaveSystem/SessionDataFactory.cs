/*
 * Rebuilds a runtime SessionData from saved data, the reverse of SaveFileFactory. Each saved
 * object is found by JmGuid through ScriptableObjectLoader, which returns a copy of the matching
 * asset, and the saved values are then written over that copy. The result holds only fresh
 * instances, never the shared assets.
 */
using System.Linq;
using Code.Game.Character;
using Code.Game.Character.Equipment;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Game.Character.Items;
using Code.Game.Cutscene;
using Code.Game.ScriptableObjects.Objectives;
using Code.Game.Session;
using UnityEngine;

namespace Code.Game.SaveSystem
{
    public class SessionDataFactory
    {
        public static SessionData CreateSessionData(SaveItems.SerializableSessionData serializableSessionData)
        {
            var sessionData = ScriptableObject.CreateInstance<SessionData>();
            sessionData.PlayerPosition = serializableSessionData.PlayerPosition;
            // Seeds the play timer with the whole seconds stored at save time.
            sessionData.InitialisePlayerTimer(serializableSessionData.TotalSecondsPlayTimeElapsed);
            sessionData.LastPortalId = serializableSessionData.LastPortalId;
            // Each GUID becomes a copy of the matching asset, kept in the order it was saved.
            sessionData.CompletedCutscenes = ScriptableObjectLoader.PopulateList<CutsceneMeta>(serializableSessionData.CompletedCutscenes);
            sessionData.OpenedChests = ScriptableObjectLoader.PopulateList<CutsceneMeta>(serializableSessionData.OpenedChests);
            sessionData.PlayerCharacterSheet = CreatePlayerCharacter(serializableSessionData.SerializablePlayerCharacter);
            
            return sessionData;
        }

        public static PlayerCharacter CreatePlayerCharacter(SaveItems.SerializablePlayerCharacter serializablePlayerCharacter)
        {
            // The character starts as a copy of its asset, so any field not stored in the save
            // keeps the asset's value.
            var playerCharacter = (PlayerCharacter)ScriptableObjectLoader.GetScriptableObjectByTypeAndGuid<PlayerCharacter>(serializablePlayerCharacter.JmGuid);

            playerCharacter.NameLong = serializablePlayerCharacter.NameLong;
            playerCharacter.Health = serializablePlayerCharacter.Health;
            playerCharacter.HealthMax = serializablePlayerCharacter.HealthMax;
            playerCharacter.Magic = serializablePlayerCharacter.Magic;
            playerCharacter.MagicMax = serializablePlayerCharacter.MagicMax;
            playerCharacter.BonusMoveMeter = serializablePlayerCharacter.BonusMoveMeter;
            playerCharacter.Money = serializablePlayerCharacter.Money;
            playerCharacter.BaseStats = serializablePlayerCharacter.BaseStats;
            playerCharacter.ShowSoftwareTutorial = serializablePlayerCharacter.ShowSoftwareTutorial;
            playerCharacter.ShowHardwareTutorial = serializablePlayerCharacter.ShowHardwareTutorial;
            playerCharacter.ShowBattleTutorial = serializablePlayerCharacter.ShowBattleTutorial;
            playerCharacter.ShowEncounterTutorial = serializablePlayerCharacter.ShowEncounterTutorial;

            playerCharacter.Objectives.Clear();
            foreach (var serializableObjective in serializablePlayerCharacter.Objectives)
            {
                var objective = (Objective)ScriptableObjectLoader.GetScriptableObjectByTypeAndGuid<Objective>(serializableObjective.JmGuid);
                if (objective == null) continue;
                objective.Complete = serializableObjective.Complete;
                playerCharacter.Objectives.Add(objective);
            }
            playerCharacter.BonusSoftware = serializablePlayerCharacter.SerializableBonusSoftware.Select(CreateSoftware).Where(s => s != null).ToList();

            // The deck and inventory are rebuilt from their own saved forms and replace whatever
            // the copied asset held.
            playerCharacter.Deck = CreateDeck(serializablePlayerCharacter.SerializableDeck);
            playerCharacter.Inventory = CreateInventory(serializablePlayerCharacter.SerializableInventory);

            return playerCharacter;
        }

        public static Deck CreateDeck(SaveItems.SerializableDeck serializableDeck)
        {
            // As with the character, the deck is a copy of its asset, overwritten field by field.
            var deck = (Deck)ScriptableObjectLoader.GetScriptableObjectByTypeAndGuid<Deck>(serializableDeck.JmGuid);
            deck.DeckId = serializableDeck.DeckId;
            deck.DeckName = serializableDeck.DeckName;

            deck.BonusStats = serializableDeck.BonusStats;

            deck.ExpansionSlotAmount = serializableDeck.ExpansionSlotAmount;
            deck.HardwareOrder = serializableDeck.HardwareOrder;
            deck.CurrentActivePresetIndex = serializableDeck.CurrentActivePresetIndex;
            deck.SoftwarePresets = serializableDeck.SoftwarePresets;

            // Cleared because the copy starts with the asset's software list; without this step,
            // saved software would be added on top of the defaults.
            deck.AvailableSoftware.Clear();
            foreach (var serializableSoftware in serializableDeck.AvailableSoftware)
            {
                var software = CreateSoftware(serializableSoftware);
                if (software != null) deck.AvailableSoftware.Add(software);
            }
            // Hardware has no per-item values, so GUIDs alone rebuild it. This step must run
            // before the slot loop below, which looks hardware up in this list.
            deck.AvailableHardware = ScriptableObjectLoader.PopulateList<BaseHardware>(serializableDeck.AvailableHardware);
            
            deck.ExpansionSlots = serializableDeck.ExpansionSlots;
            
            // Saved slots hold only a HardwareId, and this loop links each one back to its
            // hardware object. A slot whose HardwareId is null, or has no match in
            // AvailableHardware, stays empty.
            foreach (var expansionSlot in deck.ExpansionSlots)
            {
                if (!string.IsNullOrEmpty(expansionSlot.HardwareId))
                {
                    expansionSlot.BaseHardware = deck.AvailableHardware.FirstOrDefault(h => h.JmGuid == expansionSlot.HardwareId);
                }
            }

            return deck;
        }

        public static BaseSoftware CreateSoftware(SaveItems.SerializableBaseSoftware serializableBaseSoftware)
        {
            // A copy of the software asset, with the saved power and stats written back.
            var software = (BaseSoftware)ScriptableObjectLoader.GetScriptableObjectByTypeAndGuid<BaseSoftware>(serializableBaseSoftware.JmGuid);
            if (software == null) return null;
            software.Power = serializableBaseSoftware.Power;
            software.SoftwareStats = serializableBaseSoftware.SoftwareStats;

            return software;
        }

        public static Inventory CreateInventory(SaveItems.SerializableInventory serializableInventory)
        {
            // A fresh instance rather than an asset copy, so only ItemOrder and Items carry data.
            var inventory = ScriptableObject.CreateInstance<Inventory>();
            inventory.ItemOrder = serializableInventory.ItemOrder;
            // An item that appears twice in the save becomes two separate copies, one for each
            // GUID.
            inventory.Items = ScriptableObjectLoader.PopulateList<BaseItem>(serializableInventory.Items);
            return inventory;
        }
    }
}
