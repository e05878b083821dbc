/*
 * Checks that session data survives the save system, both directly through the factories and
 * through play driven by key commands. Each test instance gets its own temp folder, so NewGame and
 * Continue within a test share one autosave while tests stay apart. PlayedSession fills a session
 * with non-start values, SaveFileFactory turns a session into a save file, and SessionDataFactory
 * rebuilds a session from the serializable data, as LoadLastAutoSave returns it. The round-trip
 * tests compare before and after, often as JSON, and the play tests chain New Game, movement, F8
 * or cutscene autosaves, then Continue or F9.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Code.Game;
using Code.Game.Character;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Game.Character.Items;
using Code.Game.Cutscene;
using Code.Game.SaveSystem;
using Code.Game.SaveSystem.SaveBackends;
using Code.Game.SaveSystem.SaveItems;
using Code.Game.ScriptableObjects.Objectives;
using Code.Game.Session;
using Host;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a new GUID-named folder that
        /// holds no save.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Used both to build sessions and as the expected value, so assertions compare loaded
        /// objects against the asset loaded by the same path.
        /// </summary>
        private static T Asset<T>(string path) where T : UnityEngine.Object => Resources.Load<T>(path);

        /// <summary>
        /// Compares by serialized value, not by reference, for types whose equality is not relied
        /// on.
        /// </summary>
        private static string Json(object o) => JsonConvert.SerializeObject(o);

        /// <summary>
        /// Nothing is cached here: each call loads the last autosave again, so calls before and
        /// after an F8 see different saves.
        /// </summary>
        private static SerializableSessionData Saved() => SessionManager.Instance.SaveSystem.LoadLastAutoSave().SerializableSessionData;

        /// <summary>
        /// Looks the player up by tag on each call instead of keeping a reference.
        /// </summary>
        private static Vector3 PlayerAt() => GameObject.FindGameObjectWithTag("Player").transform.position;

        /// <summary>New Game from the titles, through the instructions, to the first map faded in.</summary>
        private GameHost NewGame()
        {
            var game = Play.Start(saveFolder: folder);
            // The first wait lets the titles become selectable; the Returns pick New Game and pass
            // the instructions.
            game.Do("wait 7", "Return", "wait 1", "Return", "wait 4");
            return game;
        }

        /// <summary>Continue from the titles (selected when a save exists), to the saved map faded in.</summary>
        private GameHost Continue()
        {
            var game = Play.Start(saveFolder: folder);
            // Continue is only the default choice when a save exists, so this fails early if the
            // earlier play wrote none.
            Assert.Contains("selected: Continue", game.Do("wait 7", "screen"));
            game.Do("Return", "wait 4");
            return game;
        }

        /// <summary>A new session off the menu, with a value other than the start one in every field a save keeps.</summary>
        private static SessionData PlayedSession()
        {
            // Test assets sit beside the tests, reached from the resources folder two levels up,
            // and are loaded together with the game assembly's types.
            var assets = Path.Combine(GameHost.ResourcesFolder(), "..", "..", "tests", "Game.Tests", "Assets");
            Resources.LoadAssets(assets, new[] { typeof(GameController).Assembly });
            // The session starts from the player asset in the docks; every assignment below moves
            // a field off its start value, so a field that does not round-trip shows in the
            // comparisons.
            SessionManager.Instance.SetupNewSession(Asset<PlayerCharacter>("Data/Characters/Player"), "docks");
            var data = SessionManager.Instance.SessionData;
            data.PlayerPosition.SetPlayerPosition("alley", new Vector3(12.5f, 0, -40.25f));
            data.InitialisePlayerTimer(3725);
            data.LastPortalId = "AlleyGate";
            data.CompletedCutscenes.Add(Asset<CutsceneMeta>("Save/Cutscene"));
            data.OpenedChests.Add(Asset<CutsceneMeta>("Save/Chest"));
            var pc = data.PlayerCharacterSheet;
            (pc.NameLong, pc.Health, pc.HealthMax, pc.Magic, pc.MagicMax, pc.BonusMoveMeter, pc.Money) = ("Kai R.", 7, 160, 3, 45, 12.5f, 321);
            pc.BaseStats = new BaseStats(1, 2, 3, 4, 5, 6, 7, 8);
            (pc.ShowSoftwareTutorial, pc.ShowHardwareTutorial, pc.ShowBattleTutorial, pc.ShowEncounterTutorial) = (false, true, false, true);
            // Objectives, bonus software and items are instantiated copies, so the round trip must
            // match copies against the assets they came from.
            pc.Objectives.Add(UnityEngine.Object.Instantiate(Asset<Objective>("Save/Objective")));
            pc.Objectives[0].Complete = true;
            pc.BonusSoftware.Add(UnityEngine.Object.Instantiate(Asset<BaseSoftware>("Data/Equipment/Software/Boost")));
            var deck = pc.Deck;
            deck.BonusStats = new BonusStats(1, 2, 3, 4, 5, 6, 7);
            (deck.ExpansionSlotAmount, deck.HardwareOrder, deck.CurrentActivePresetIndex) = (2, HardwareOrder.Alphabetical, 1);
            // The preset names its software by JmGuid, so it round-trips only if that software
            // keeps its id.
            deck.SoftwarePresets.Add(new SoftwarePreset { Name = "B", SoftwareGuids = { deck.AvailableSoftware[0].JmGuid }, SoftwareOrder = SoftwareOrder.Type });
            deck.AvailableSoftware[0].Power = 13.5f;
            deck.AvailableSoftware[0].SoftwareStats.Level = 2;
            var chip = Asset<BaseHardware>("Data/Equipment/Hardware/ReflexChip");
            // The hardware list is replaced outright, leaving the chip as its only entry.
            deck.AvailableHardware = new List<BaseHardware> { chip };
            // An empty slot as unequipping leaves it, then the chip equipped.
            deck.ExpansionSlots = new List<ExpansionSlot> { new ExpansionSlot { HardwareId = "" }, new ExpansionSlot { HardwareId = chip.JmGuid, BaseHardware = chip } };
            pc.Inventory.Items.Add(UnityEngine.Object.Instantiate(Asset<BaseItem>("Data/Items/DataPatch")));
            pc.Inventory.ItemOrder = ItemOrder.Quantity;
            return data;
        }

        [Fact]
        public void EverySavedFieldComesBackThroughTheAutosaveFile()
        {
            // Boots the host on this test's folder, which the autosave path below is built from.
            Play.Start(saveFolder: folder);
            var data = PlayedSession();
            SessionManager.Instance.QuickSave();
            // QuickSave writes autosave.bin.jams under SaveFiles in the folder Play.Start set.
            Assert.True(File.Exists(Path.Combine(folder, "SaveFiles", "autosave.bin.jams")));

            var loaded = SessionDataFactory.CreateSessionData(Saved());
            var pc = loaded.PlayerCharacterSheet;
            // The timer was initialised with 3725, so 3725 seconds must come back; one tuple
            // reports all four values at once.
            Assert.Equal(("alley", new Vector3(12.5f, 0, -40.25f), 3725.0, "AlleyGate"),
                (loaded.PlayerPosition.SceneId, loaded.PlayerPosition.Position, loaded.PlayTimer.ElapsedTime.TotalSeconds, loaded.LastPortalId));
            // Copies of an asset count as the asset: Contains (cutscenes, portals) and == (chests).
            Assert.Contains(Asset<CutsceneMeta>("Save/Cutscene"), loaded.CompletedCutscenes);
            Assert.True(loaded.OpenedChests[0] == Asset<CutsceneMeta>("Save/Chest"));
            Assert.Equal(("Kai R.", 7, 160, 3, 45, 12.5f, 321), (pc.NameLong, pc.Health, pc.HealthMax, pc.Magic, pc.MagicMax, pc.BonusMoveMeter, pc.Money));
            Assert.Equal((false, true, false, true), (pc.ShowSoftwareTutorial, pc.ShowHardwareTutorial, pc.ShowBattleTutorial, pc.ShowEncounterTutorial));
            Assert.Equal(Json(data.PlayerCharacterSheet.BaseStats), Json(pc.BaseStats));
            Assert.Equal((Asset<Objective>("Save/Objective"), true), (pc.Objectives[0], pc.Objectives[0].Complete));
            Assert.Equal(data.PlayerCharacterSheet.BonusSoftware, pc.BonusSoftware);
            Assert.Equal(data.PlayerCharacterSheet.Inventory.Items, pc.Inventory.Items);
            Assert.Equal(ItemOrder.Quantity, pc.Inventory.ItemOrder);
            Assert.True(pc.Deck.HasHardware(Asset<BaseHardware>("Data/Equipment/Hardware/ReflexChip")));
            // The slot with an empty HardwareId loads with no hardware, while the chip slot
            // resolves back to the chip asset.
            Assert.Equal((null, Asset<BaseHardware>("Data/Equipment/Hardware/ReflexChip")), (pc.Deck.ExpansionSlots[0].BaseHardware, pc.Deck.ExpansionSlots[1].BaseHardware));
            // Everything else a save keeps (deck presets, software power and stats, bonus stats...) saves again the same.
            Assert.Equal(Json(SaveFileFactory.CreateSaveFile(data).SerializableSessionData), Json(SaveFileFactory.CreateSaveFile(loaded).SerializableSessionData));
        }

        [Fact]
        public void ASaveNamingAssetsThatAreGoneLoadsWithoutThem()
        {
            Play.Start(saveFolder: folder);
            // Builds the save data in memory, without writing a file, so its id lists can be
            // edited before loading.
            var saved = SaveFileFactory.CreateSaveFile(PlayedSession()).SerializableSessionData;
            var (pc, gone) = (saved.SerializablePlayerCharacter, "no-such-asset");
            // This slot names a missing id before the expected JSON is taken, so after loading the
            // slot must still be there, holding no hardware.
            pc.SerializableDeck.ExpansionSlots.Add(new ExpansionSlot { HardwareId = gone }); // kept, and empty
            // Snapshot taken before the missing ids below are added; the reloaded session must
            // save back to exactly this text.
            var expected = Json(saved);
            // Each list gets an id that no asset has; the load must drop these entries, so they do
            // not show in the save made from the loaded session.
            saved.CompletedCutscenes.Add(gone);
            saved.OpenedChests.Add(gone);
            pc.Objectives.Add(new SerializableObjective { JmGuid = gone });
            pc.SerializableBonusSoftware.Add(new SerializableBaseSoftware { JmGuid = gone });
            pc.SerializableDeck.AvailableSoftware.Add(new SerializableBaseSoftware { JmGuid = gone });
            pc.SerializableDeck.AvailableHardware.Add(gone);
            pc.SerializableInventory.Items.Add(gone);
            var loaded = SessionDataFactory.CreateSessionData(saved);
            // [^1] is the slot added above with the missing hardware id.
            Assert.Null(loaded.PlayerCharacterSheet.Deck.ExpansionSlots[^1].BaseHardware);
            Assert.Equal(expected, Json(SaveFileFactory.CreateSaveFile(loaded).SerializableSessionData));
        }

        [Fact]
        public void TheMapAutosavesAfterItsFadeInAndOnF8()
        {
            var game = NewGame();
            // Right after the fade-in, before any movement, the autosave already holds the docks
            // at the origin.
            Assert.Equal(("docks", Vector3.zero), (Saved().PlayerPosition.SceneId, Saved().PlayerPosition.Position));
            game.Do("hold RightArrow 30", "F8");
            // Confirms the player moved, so the next equality cannot pass on an unchanged start
            // position.
            Assert.True(PlayerAt().x > 40);
            Assert.Equal(PlayerAt(), Saved().PlayerPosition.Position);
        }

        [Fact]
        public void ContinuePutsThePlayerOnTheSavedMapAtTheSavedPositionWithEverythingRestored()
        {
            // To the docks' gate, through it to the alley, a few steps, F8.
            NewGame().Do("hold RightArrow 100", "D", "wait 5", "hold DownArrow 20", "F8");
            var saved = Saved();
            // The portal id shows the alley was entered through its gate.
            Assert.Equal(("alley", "AlleyGate"), (saved.PlayerPosition.SceneId, saved.LastPortalId));
            // Continue starts the game again on the same folder, reading the save written above.
            var game = Continue();
            Assert.Contains("scene: alley (5)", game.Run("screen"));
            // Continue's own autosave after the fade-in holds the saved position and the same character.
            Assert.Equal(saved.PlayerPosition.Position, Saved().PlayerPosition.Position);
            Assert.Equal(Json(saved.SerializablePlayerCharacter), Json(Saved().SerializablePlayerCharacter));
        }

        [Fact]
        public void AfterContinueAPlayedCutsceneStaysPlayedAnOpenedChestStaysOpenAndTheGateItOpensStaysOpen()
        {
            // Through the alley to the plaza, past its arrival cutscene, the chest opened; each cutscene's end autosaves.
            NewGame().Do("hold RightArrow 90", "Return", "wait 3", "hold RightArrow 160", "Return", "wait 7", "Return", "wait 1",
                "hold DownArrow 15", "Return", "wait 2.6", "Return", "wait 1.5");
            var game = Continue();
            // After loading in the plaza the world is in plain gameplay, and the arrival cutscene
            // does not play again.
            Assert.Equal(WorldState.Gameplay, WorldController.Instance.WorldState);
            // The chest comes back in its open animation state.
            Assert.True(GameObject.Find("PlazaChest").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open"));
            // Walking back and pressing Return at the gate reaches the alley, so the gate is still
            // open.
            Assert.Contains("scene: alley (5)", game.Do("hold UpArrow 30", "hold LeftArrow 30", "Return", "wait 3", "screen"));
        }

        [Fact]
        public void F9ReloadsTheAutosaveFromInsideTheWorld()
        {
            var game = NewGame();
            game.Do("hold RightArrow 30", "F8");
            var at = PlayerAt();
            var session = SessionManager.Instance.SessionData;
            game.Do("hold UpArrow 30");
            // Confirms the move, so the position check after F9 shows a restore.
            Assert.NotEqual(at, PlayerAt());
            Assert.Contains("scene: docks (4)", game.Do("F9", "wait 4", "screen"));
            Assert.Equal(at, PlayerAt());
            // F9 replaces the whole session object, not just the player's position.
            Assert.NotSame(session, SessionManager.Instance.SessionData);
        }

        [Fact]
        public void NewGameOverASaveAsksFirstAndNoGoesBackToTheTitles()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
            // An empty save file is written under the production autosave name before booting, so
            // the titles find a save without any play.
            new DesktopBackend().Save(new SaveFile(), SaveSystem.AUTOSAVE_FILENAME_PRODUCTION);
            var game = Play.Start(saveFolder: folder);
            Assert.Contains("selected: Continue", game.Do("wait 7", "screen"));
            // UpArrow moves from Continue to New Game, and Return asks first, with Yes selected.
            var screen = game.Do("UpArrow", "Return", "wait 0.1", "screen");
            Assert.Contains("text: Start a new game? Your autosave will be overwritten.", screen);
            Assert.Contains("selected: Yes", screen);
            // RightArrow selects No, and Return goes back to the titles with New Game selected.
            screen = game.Do("RightArrow", "Return", "wait 0.1", "screen");
            Assert.DoesNotContain("Start a new game?", screen);
            Assert.Contains("selected: NewGame", screen);
        }

        [Fact]
        public void PlayTimeGrowsWithPlayAndCarriesOnAfterALoad()
        {
            var game = NewGame();
            // Real time passes here, not a host wait, and the saved total must show at least one
            // second.
            Thread.Sleep(1100);
            game.Do("F8");
            var seconds = Saved().TotalSecondsPlayTimeElapsed;
            Assert.True(seconds >= 1);
            game = Continue();
            Thread.Sleep(1100);
            game.Do("F8");
            // The second save must add to the loaded total, not start again from zero.
            Assert.True(Saved().TotalSecondsPlayTimeElapsed >= seconds + 1);
        }

        [Fact]
        public void TheDebugBackendWritesIndentedJsonThatLoadsBackAndCanBeEdited()
        {
            Play.Start(saveFolder: folder);
            var file = SaveFileFactory.CreateSaveFile(PlayedSession());
            var backend = new DesktopBackendDebug();
            Assert.True(backend.Save(file, "debug.jams"));
            var path = Path.Combine(folder, "SaveFiles", "debug.jams");
            var text = File.ReadAllText(path);
            // Indented JSON puts Money six spaces in; carriage returns are removed so the check
            // holds with either line ending.
            Assert.Contains("\n      \"Money\": 321,", text.Replace("\r", ""));
            Assert.Equal(Json(file), Json(backend.Load("debug.jams")));

            // An edit to the file's text must show in the next Load.
            File.WriteAllText(path, text.Replace("\"Money\": 321", "\"Money\": 9000"));
            Assert.Equal(9000, backend.Load("debug.jams").SerializableSessionData.SerializablePlayerCharacter.Money);
            // A file that does not exist loads as null.
            Assert.Null(backend.Load("missing.jams"));
        }
    }
}
