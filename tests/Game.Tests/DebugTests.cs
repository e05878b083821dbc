/*
 * End-to-end tests check the debug panel that 0 opens: its readouts, its toggles for collision,
 * the bonus meter and random battles, its lists of cutscenes, hardware, software and maps, and
 * that without a development build the debug keys do nothing. Choose opens the panel and picks a
 * main control by how many DownArrow presses it sits below the battle toggle, and Entry then picks
 * a row in the list that control opens. IntoTheZone walks into the docks' encounter zone and adds
 * a BattleSpy that counts each BattleStartEvent, which Wander uses to stop walking once a battle
 * has really begun.
 */
using System.Linq;
using Code.Events.EventTypes.Battle;
using Code.Game;
using Code.Game.Character.Equipment;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Game.Cutscene;
using Code.Game.Session;
using Code.Utils;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DebugTests
    {
        private static WorldController World => WorldController.Instance;

        private static SessionData Session => SessionManager.Instance.SessionData;

        private static Deck Deck => Session.PlayerCharacterSheet.Deck;

        /// <summary>
        /// A JMMonoBehaviour, so it can listen to game events; Raised counts the battle starts it
        /// hears.
        /// </summary>
        private class BattleSpy : JMMonoBehaviour
        {
            public int Raised;
        }

        /// <summary>A new game on the docks, in a development build unless asked otherwise.</summary>
        private static GameHost NewGame(bool debug = true)
        {
            var game = Play.Start(debug);
            game.Do("Return", "wait 2.5", "Return", "wait 1", "Return", "wait 2");
            return game;
        }

        /// <summary>0 opens the panel; Return on the main control that far below the battle toggle.</summary>
        private static string Choose(GameHost game, int control)
        {
            game.Do("0", "wait 0.5");
            for (int i = 0; i < control; i++) game.Run("DownArrow");
            return game.Do("Return", "wait 0.1", "screen");
        }

        /// <summary>Return on the list entry that far down, and the screen then.</summary>
        private static string Entry(GameHost game, int index)
        {
            for (int i = 0; i < index; i++) game.Run("DownArrow");
            return game.Do("Return", "screen");
        }

        /// <summary>Up into the docks' encounter zone, past its tutorial, with a spy on the battles it raises.</summary>
        private static BattleSpy IntoTheZone(GameHost game)
        {
            game.Do("hold UpArrow 48", "wait 0.3", "Return", "wait 0.3", "Return");
            var spy = new GameObject("Spy").AddComponent<BattleSpy>();
            spy.AddListener<BattleStartEvent>(e => spy.Raised++);
            return spy;
        }

        private static void Wander(GameHost game, BattleSpy spy)
        {
            // Up to 8 walks, alternating right and left. It stops early only once a battle has
            // been raised and the world has left Gameplay, so with random battles off all 8 walks
            // run.
            for (int i = 0; i < 8 && (spy.Raised == 0 || World.WorldState == WorldState.Gameplay); i++) game.Do(i % 2 == 0 ? "hold RightArrow 60" : "hold LeftArrow 60");
        }

        [Fact]
        public void ZeroOpensThePanelOverTheWorldAndCancelHidesItBackToPlay()
        {
            var game = NewGame();
            var screen = game.Do("0", "wait 0.5", "screen");
            // The panel lists its readouts while the player sprite is still drawn underneath.
            Assert.Contains("text: FPS\ntext: 58.8", screen);
            Assert.Contains("text: Bonus meter\ntext: 0\n", screen);
            Assert.Contains("selected: BattleToggle (Random battles: on)", screen);
            Assert.Contains("sprite: player", screen);
            Assert.Equal(WorldState.DebugPanel, World.WorldState);
            var x = World.PlayerTransform.position.x;
            game.Do("hold RightArrow 10");
            // While the panel is open, movement input is ignored.
            Assert.Equal(x, World.PlayerTransform.position.x);

            // F cancels: the panel closes and play resumes.
            Assert.DoesNotContain("FPS", game.Do("F", "screen"));
            Assert.Equal(WorldState.Gameplay, World.WorldState);
            game.Do("hold RightArrow 10");
            Assert.True(World.PlayerTransform.position.x > x);
        }

        [Fact]
        public void TheTogglesMoveThePlayerToNoclipFillTheBonusMeterAndStopRandomBattles()
        {
            var game = NewGame();
            // One press below the battle toggle is the collision toggle; turning collision off
            // puts the player on the Noclip layer.
            Assert.Contains("selected: NoclipToggle (Collision: off)", Choose(game, 1));
            Assert.Equal(LayerMask.NameToLayer("Noclip"), World.PlayerEntity.gameObject.layer);
            Assert.Contains("selected: NoclipToggle (Collision: on)", game.Do("Return", "screen"));
            Assert.Equal(0, World.PlayerEntity.gameObject.layer);
            // The next control fills the bonus meter to 255.
            Assert.Contains("text: Bonus meter\ntext: 255\n", game.Do("DownArrow", "Return", "screen"));
            Assert.Equal(255f, Session.PlayerCharacterSheet.BonusMoveMeter);

            // Two presses up from the bonus meter is the battle toggle again.
            Assert.Contains("selected: BattleToggle (Random battles: off)", game.Do("UpArrow", "UpArrow", "Return", "screen"));
            game.Run("F");
            var spy = IntoTheZone(game);
            Wander(game, spy);
            // Battle start events are still raised, but no battle begins and the player stays in
            // play on the docks.
            Assert.True(spy.Raised > 0);
            Assert.Equal(("docks", WorldState.Gameplay), (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, World.WorldState));
            // The battle toggle is selected first, so Return here turns random battles back on.
            game.Do("0", "wait 0.5", "Return", "F");
            Wander(game, spy);
            Assert.Equal(WorldState.Battle, World.WorldState);
        }

        [Fact]
        public void ACutsceneMarkedCompletedTakesItsPreviousScenesAlongAndIsUnmarkedAgain()
        {
            var game = NewGame();
            var list = Choose(game, 3);
            // Each unchecked row has one "[ ] ", so the split count minus one shows every cutscene
            // asset listed and none played yet.
            Assert.Equal(Resources.LoadAll<CutsceneMeta>("Data/CutsceneMeta/New").Length, list.Split("text: [ ] ").Length - 1);
            Assert.Contains("selected: CutsceneMetaGuiToggle(Clone) ([ ] Arriving at the plaza)", list);
            var (arrival, fixer, again) = (Meta("PlazaArrival"), Meta("PlazaFixer"), Meta("PlazaFixerAgain"));

            // Marking "The fixer again" also marks the scenes it follows.
            var marked = Entry(game, 5);
            Assert.Contains("text: [x] Arriving at the plaza", marked);
            Assert.Contains("text: [x] The fixer\n", marked);
            Assert.Contains("selected: CutsceneMetaGuiToggle(Clone) ([x] The fixer again)", marked);
            Assert.True(CutsceneController.Instance.HaveScenesBeenPlayed(new() { arrival, fixer, again }));

            // Return again unmarks only that scene; the earlier two stay completed, in the order
            // stored here.
            Assert.Contains("text: [ ] The fixer again", game.Do("Return", "screen"));
            Assert.Equal(new[] { fixer, arrival }, Session.CompletedCutscenes.ToArray());
            // F leaves the list for the main panel, with the Cutscenes control selected.
            Assert.Contains("selected: Cutscenes", game.Do("F", "screen"));
        }

        private static CutsceneMeta Meta(string name) => Resources.Load<CutsceneMeta>("Data/CutsceneMeta/New/" + name);

        [Fact]
        public void TheHardwareListTakesFittedHardwareOutOfItsSlotAndGivesACopyBack()
        {
            var game = NewGame();
            var plating = Resources.Load<BaseHardware>("Data/Equipment/Hardware/Plating");
            Assert.Contains("text: [ ] CoolantLoop\ntext: [x] Plating\ntext: [x] ReflexChip", Choose(game, 4));
            // Plating starts out fitted in slot 1.
            Assert.NotNull(Deck.ExpansionSlots[1].BaseHardware);

            Assert.Contains("text: [ ] Plating", Entry(game, 1));
            Assert.False(Deck.HasHardware(plating));
            // Taking it out empties the slot: no hardware and an empty id.
            Assert.Equal((null, ""), (Deck.ExpansionSlots[1].BaseHardware, Deck.ExpansionSlots[1].HardwareId));

            game.Do("Return");
            // Given back, the deck holds an object that matches the asset by == yet is not the
            // asset itself.
            Assert.NotSame(plating, Deck.AvailableHardware.Single(h => h == plating));
            // F goes back to the panel and Return reopens the list, where Plating is checked
            // again.
            Assert.Contains("text: [x] Plating", game.Do("F", "Return", "wait 0.1", "screen"));
        }

        [Fact]
        public void TheSoftwareListTakesSoftwareAndItsPresetPlacesAwayAndGivesItBack()
        {
            var game = NewGame();
            var cybolt = Resources.Load<BaseSoftware>("Data/Equipment/Software/Cybolt");
            Assert.Contains("text: [ ] Attack\ntext: [x] Boost\ntext: [ ] Cache\ntext: [x] Cybolt", Choose(game, 5));
            Assert.Contains(cybolt.JmGuid, Deck.SoftwarePresets[0].SoftwareGuids);

            Assert.Contains("selected: SoftwareGuiToggle(Clone) ([ ] Cybolt)", Entry(game, 3));
            Assert.False(Deck.HasSoftware(cybolt));
            // Taking software away also removes its guid from every preset, not just the first.
            Assert.DoesNotContain(cybolt.JmGuid, Deck.SoftwarePresets.SelectMany(p => p.SoftwareGuids));

            Assert.Contains("selected: SoftwareGuiToggle(Clone) ([x] Cybolt)", game.Do("Return", "screen"));
            // As with hardware, the deck gets a copy of the asset back.
            Assert.NotSame(cybolt, Deck.AvailableSoftware.Single(s => s == cybolt));
        }

        [Fact]
        public void TheMapsListWarpsThePlayerToTheChosenMap()
        {
            var game = NewGame();
            var list = Choose(game, 6);
            // The current map, the docks, is the checked one.
            Assert.Contains("text: [x] docks\ntext: [ ] alley\ntext: [ ] test_all_enemies\ntext: [ ] plaza", list);
            // Choosing plaza closes the panel and warps there.
            Assert.DoesNotContain("FPS", Entry(game, 3));
            var plaza = game.Do("wait 4", "screen");
            Assert.Contains("scene: plaza (7)", plaza);
            // The first arrival still plays the plaza's opening cutscene.
            Assert.Contains("text: Out of the rain at last.", plaza);
            var again = game.Do("wait 4", "Return", "wait 1", "0", "wait 0.5", "screen");
            Assert.Contains("selected: BattleToggle", again);
            // Reopened after the warp, the panel shows its main controls with no list rows.
            Assert.DoesNotContain("text: [", again);
        }

        [Fact]
        public void WithoutDebugTheDebugKeysDoNothing()
        {
            var game = NewGame(false);
            Assert.DoesNotContain("FPS", game.Do("0", "wait 0.5", "screen"));
            Assert.Equal(WorldState.Gameplay, World.WorldState);
            // In a build without debug, 9 does not change the scene away from the docks.
            Assert.Contains("scene: docks (4)", game.Do("9", "wait 4", "screen"));
            var spy = IntoTheZone(game);
            game.Do("8", "wait 1");
            // And 8 raises no battle.
            Assert.Equal((0, WorldState.Gameplay), (spy.Raised, World.WorldState));
        }
    }
}
