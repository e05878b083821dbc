/*
 * Tests that start the game through a GameHost, script it with key presses, key holds and waits,
 * and then check the textual screen dump as well as live scene, session and component state.
 * NewGame and ToAlley wrap the input sequences that most tests share. The static properties read
 * the engine singletons again on each access, so they follow scene loads. Assertions depend on the
 * order of the game.Do steps before them, because these advance the same running world.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Code.Events.EventTypes.Battle;
using Code.Game;
using Code.Game.Behaviours;
using Code.Game.Behaviours.Pathing;
using Code.Game.Character;
using Code.Game.Entities;
using Code.Game.SaveSystem;
using Code.Game.SaveSystem.SaveBackends;
using Code.Game.ScriptableObjects.Battle;
using Code.Game.Session;
using Code.Utils;
using Host;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WorldTests
    {
        /// <summary>New Game from the titles, through the instructions, until the docks have faded in.</summary>
        private static GameHost NewGame(string wait = "wait 2")
        {
            // The Return presses and waits step from the title through the instructions into the
            // docks. The last wait is a parameter, so the worker tests can start sampling earlier
            // with "wait 1".
            var game = Play.Start();
            game.Do("Return", "wait 2.5", "Return", "wait 1", "Return", wait);
            return game;
        }

        /// <summary>
        /// Evaluated on every use, so after a scene change this returns the new scene's controller,
        /// or null once the world is unloaded.
        /// </summary>
        private static WorldController World => WorldController.Instance;

        private static Vector3 PlayerAt => World.PlayerTransform.position;

        private static SessionData Session => SessionManager.Instance.SessionData;

        /// <summary>
        /// Looks up the name of the first controller state that matches the current state on layer
        /// 0. First throws if the animator is in a state whose name is not in the list.
        /// </summary>
        private static string State(Animator animator) =>
            animator.runtimeAnimatorController.States.Select(s => s.name).First(animator.GetCurrentAnimatorStateInfo(0).IsName);

        private static float Mixer(string name)
        {
            // The bool result of GetFloat is ignored, so a parameter name that does not exist goes
            // unreported.
            AudioController.Instance.MasterMixer.GetFloat(name, out var value);
            return value;
        }

        /// <summary>Walks right into the docks gate and takes it to the alley.</summary>
        private static string ToAlley(GameHost game) => game.Do($"hold RightArrow {(186 - (int)PlayerAt.x) / 2}", "Return", "wait 3", "screen");

        /// <summary>
        /// An empty behaviour that only hosts the listener. Event keeps the BattleStartEvent it
        /// receives, and stays null until one arrives.
        /// </summary>
        private class BattleSpy : JMMonoBehaviour
        {
            public BattleStartEvent Event;
        }

        [Fact]
        public void NewGameOverAnAutosaveStartsANewSessionOnTheDocks()
        {
            // A fresh temp folder, set as GAME_DATA_PATH before the DesktopBackend write, keeps
            // this autosave apart from other runs. With an autosave present, New Game asks for
            // confirmation.
            var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
            new DesktopBackend().Save(new SaveFile(), SaveSystem.AUTOSAVE_FILENAME_PRODUCTION);
            var game = Play.Start(saveFolder: folder);
            Assert.Contains("Start a new game?", game.Do("Return", "wait 2.5", "UpArrow", "Return", "wait 0.1", "screen"));
            var fading = game.Do("Return", "wait 1", "Return", "wait 1", "screen");
            Assert.Contains("scene: docks (4)", fading);
            Assert.Contains("image: loading_icon", fading);
            // The "0." prefix matches any overlay alpha printed as a fraction below one, so it
            // catches the fade while it is in progress.
            Assert.Contains("image: [Overlay] (0, 0, 0, 0.", fading);
            var screen = game.Do("wait 1", "screen");
            Assert.Contains("text: The Docks", screen);
            Assert.Contains("text: <key_r> Menu", screen);
            Assert.Contains("sprite: player [_Brightness=1]", screen);
            Assert.Contains("audio: docks", screen);
            Assert.DoesNotContain("Overlay", screen);

            // The session sheet must equal the asset but not be the same object. Its deck software
            // and inventory must also be separate instances, so play cannot change the loaded
            // asset.
            var asset = Resources.Load<PlayerCharacter>("Data/Characters/Player");
            var sheet = Session.PlayerCharacterSheet;
            Assert.Equal((WorldState.Gameplay, "docks", Vector3.zero), (World.WorldState, Session.PlayerPosition.SceneId, PlayerAt));
            Assert.Equal(asset, sheet);
            Assert.NotSame(asset, sheet);
            Assert.NotSame(asset.Deck.AvailableSoftware[0], sheet.Deck.AvailableSoftware[0]);
            Assert.NotSame(asset.Inventory, sheet.Inventory);
            // Starting the game has already written an autosave placed in the docks.
            Assert.Equal("docks", SessionManager.Instance.SaveSystem.LoadLastAutoSave().SerializableSessionData.PlayerPosition.SceneId);
        }

        [Fact]
        public void ArrowsRunTheCameraFollowsAndStealthWalksSlowerInTheEncounterZone()
        {
            var game = NewGame();
            var animator = World.PlayerEntity.Animator;
            // Adding the key to Engine.HeldKeys directly and stepping exact frames gives a precise
            // distance: 10 frames reach x 20.
            Engine.HeldKeys.Add(KeyCode.RightArrow);
            game.Frames(10);
            Assert.Equal((new Vector3(20, 0, 0), "RunRight"), (PlayerAt, State(animator)));
            Engine.HeldKeys.Clear();
            game.Do("wait 1");
            Assert.Equal("IdleDownRight", State(animator));
            // The camera sits at the player's x with a fixed (0, 500, -866) offset.
            Assert.Equal(new Vector3(20, 500, -866), GameObject.Find("CameraContainer").transform.position);
            // Ten frames of UpArrow move 30 in z, which is 3 per frame upward.
            game.Do("hold UpArrow 10", "wait 0"); // let go
            Assert.Equal((new Vector3(20, 0, 30), "IdleUpRight"), (PlayerAt, State(animator)));

            // 48 frames up cross into the encounter zone, and the two Returns dismiss both
            // tutorial pages.
            game.Do("hold UpArrow 48", "wait 0.3", "Return", "wait 0.3", "Return"); // into the encounter zone, past its tutorial
            var z = PlayerAt.z;
            var sneaking = game.Do("hold E+UpArrow 20", "screen"); // the keys stay held through the screen
            Assert.Equal("WalkUp", State(animator));
            Assert.Contains("image: sign_stealth", sneaking);
            // Twenty frames at 3 per frame would be 60; holding E for stealth gives 41.
            Assert.Equal(41, PlayerAt.z - z); // 60 without stealth
        }

        [Fact]
        public void APortalTakesThePlayerToTheAlleyAndTheOtherOneBack()
        {
            var game = NewGame();
            // 90 frames at 2 per frame put the player at x 180, by the gate, where the exit sign
            // shows.
            var sign = game.Do("hold RightArrow 90", "screen");
            Assert.Contains("image: sign_exit", sign);
            Assert.Contains("text: <key_d> Act", sign);
            var door = GameObject.Find("DocksDoor").GetComponent<AutomaticDoorBehaviour>();
            var closing = game.Do("Return", "screen");
            Assert.Equal((AutomaticDoorState.Closed, "Close"), (door.AutomaticDoorState, State(door.Animator)));
            Assert.Contains("audio: sfx_door_close", closing);
            Assert.Contains("audio: sfx_confirm", closing);

            var alley = game.Do("wait 3", "screen");
            Assert.Contains("scene: alley (5)", alley);
            // Arrival places the player at the alley gate at x -144 and records the portal id.
            Assert.Equal((new Vector3(-144, 0, 0), "IdleDownRight", "AlleyGate"), (PlayerAt, State(World.PlayerEntity.Animator), Session.LastPortalId));
            Assert.Equal((new Color(0.2f, 0.2f, 0.4f), 0.6f), (RenderSettings.ambientLight, RenderSettings.ambientIntensity));
            // EnvironmentFX starts at -80 at the gate. The next step shows it rising to about -15
            // and the ambient light brightening as the player walks up.
            Assert.Equal(-80f, Mixer(AudioController.EnvironmentFX));

            game.Do("hold UpArrow 30", "wait 0");
            Assert.Equal(-15.05f, Mixer(AudioController.EnvironmentFX), 2);
            Assert.Equal(0.92f, RenderSettings.ambientIntensity, 2);
            game.Do("hold LeftArrow 20", "Return", "wait 1.5");
            // The door is looked up again because the docks scene was reloaded. It starts closed
            // and only opens about a second after arrival.
            door = GameObject.Find("DocksDoor").GetComponent<AutomaticDoorBehaviour>();
            Assert.Equal(("docks", new Vector3(144, 0, 0), "DocksGate"), (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, PlayerAt, Session.LastPortalId));
            Assert.Equal(AutomaticDoorState.Closed, door.AutomaticDoorState);
            var open = game.Do("wait 1", "screen");
            Assert.Equal((AutomaticDoorState.Open, "Open"), (door.AutomaticDoorState, State(door.Animator)));
            Assert.Contains("audio: sfx_door_open", open);
        }

        [Fact]
        public void WalkingInTheEncounterZoneRaisesTheDangerUntilABattleStarts()
        {
            var game = NewGame();
            // The spy lives in the scene so it can catch the BattleStartEvent raised by the world.
            var spy = new GameObject("Spy").AddComponent<BattleSpy>();
            spy.AddListener<BattleStartEvent>(e => spy.Event = e);
            Assert.Contains("text: Danger! Enemies lurk here, and any step may start a fight.", game.Do("hold UpArrow 48", "wait 0", "screen"));
            Assert.Equal(WorldState.EncounterTutorial, World.WorldState);
            Assert.Contains("text: Hold <key_e> to sneak: you walk slower", game.Do("wait 0.3", "Return", "screen"));
            game.Do("wait 0.3", "Return");
            // Dismissing the tutorial clears the sheet flag, so it is not shown again.
            Assert.False(Session.PlayerCharacterSheet.ShowEncounterTutorial);

            // Sixty sneaking frames leave the danger counter at zero, while sixty walking frames
            // raise it to 240.
            game.Do("hold E+LeftArrow 60");
            Assert.Equal(0, World.DangerCounter);
            var danger = game.Do("hold RightArrow 60", "wait 0", "screen");
            Assert.Contains("image: icon_danger", danger);
            Assert.Contains("text: Hold <key_e> to sneak", danger);
            Assert.Equal(240, World.DangerCounter);

            // Walks back and forth in 60-frame legs until a battle fires, at most six legs. If
            // none fires, spy.Event stays null and the next line throws.
            for (int i = 0; i < 6 && spy.Event == null; i++) game.Do(i % 2 == 0 ? "hold LeftArrow 60" : "hold RightArrow 60");
            // Assert.Same checks that the event carries the asset's own enemy list, not a copy.
            Assert.Same(Resources.Load<EnemyNames>("Data/Encounters/DocksThugs").Enemies, spy.Event.EnemyNames);
            // Starting a battle resets the danger counter to zero.
            Assert.Equal((WorldState.Battle, 0), (World.WorldState, World.DangerCounter));
            var transition = game.Run("screen");
            Assert.Contains("effect: AnalogGlitch", transition);
            Assert.Contains("audio: sfx_battle_start", transition);
            Assert.Contains("scene: Battle (2)", game.Do("wait 3", "screen"));
        }

        [Fact]
        public void TheDockWorkerWalksItsLoopAndWaitsAtOneCorner()
        {
            // The shorter wait lets sampling begin before the worker's first corner.
            var game = NewGame("wait 1");
            var worker = GameObject.Find("Worker");
            var seen = new List<(string state, Vector3 at, float time)>();
            // Takes 100 samples 0.1 s apart and records only when the animator state changes. Each
            // entry keeps the position and time of the first sample in the new state.
            for (int i = 0; i < 100; i++)
            {
                game.Run("wait 0.1");
                var now = (State(worker.GetComponent<Animator>()), worker.transform.position, Time.time);
                if (seen.Count == 0 || seen[^1].state != now.Item1) seen.Add(now);
            }
            var states = new[] { "WalkRight", "IdleUpRight", "WalkUp", "WalkLeft", "WalkDown", "WalkRight", "IdleUpRight" };
            Assert.Equal(states, seen.Select(s => s.state));
            Assert.Equal(new Vector3(-228, 0, 160), seen[1].at);
            // The pause at the corner is about one second. The range allows for the 0.1 s sampling
            // step.
            Assert.InRange(seen[2].time - seen[1].time, 0.9f, 1.15f);
        }

        [Fact]
        public void APathWalksAnObjectThatIsNoActorAroundItsCornerToo()
        {
            var game = NewGame("wait 1");
            // A copy of the worker path with its BasicActor removed checks that PathingObject can
            // move a plain object. Engine.Errors must stay empty while it does.
            var copy = UnityEngine.Object.Instantiate(GameObject.Find("WorkerPath"));
            UnityEngine.Object.DestroyImmediate(copy.GetComponentInChildren<BasicActor>());
            var walker = copy.GetComponentInChildren<PathingObject>().transform;
            game.Do("wait 4");
            Assert.Empty(Engine.Errors);
            Assert.InRange(walker.position.z, 170, 200);
        }

        [Fact]
        public void TheSlowZoneSlowsThePlayerAndTheWindPushesItInTheAlley()
        {
            var game = NewGame();
            // The far left of the docks is a slow zone: 30 frames there move 30 units, against 60
            // for 30 frames outside it.
            game.Do("hold LeftArrow 80");
            var x = PlayerAt.x;
            game.Do("hold LeftArrow 30");
            Assert.Equal(x - 30, PlayerAt.x);
            game.Do("hold RightArrow 60");
            x = PlayerAt.x;
            game.Do("hold RightArrow 30");
            Assert.Equal(x + 60, PlayerAt.x);

            // With no input in the alley, the wind moves the player 20 to 30 units down in z over
            // 4 s, and x does not change.
            ToAlley(game);
            var at = PlayerAt;
            game.Do("wait 4");
            Assert.Equal(at.x, PlayerAt.x);
            Assert.InRange(at.z - PlayerAt.z, 20, 30);
        }

        [Fact]
        public void TheAlleyRainsAndBothMapsAnnounceTheirName()
        {
            var game = NewGame();
            Assert.Equal("The Docks", SessionManager.Instance.CurrentLocation);
            // GameObject.Find returns null here because the docks have no active Rain object.
            Assert.Null(GameObject.Find("Rain"));
            var alley = ToAlley(game);
            Assert.Contains("text: Rain Alley", alley);
            Assert.Contains("audio: rain_loop", alley);
            Assert.Contains("sprite: tiles_alley [_Brightness=0.8]", alley);
            Assert.Contains("sprite: player [_Brightness=0.7]", alley);
            Assert.True(GameObject.Find("Rain").activeInHierarchy);
            // The footstep material's brightness is 2 in the alley.
            Assert.Equal(2, Engine.Art<Material>("Footsteps").GetFloat("_Brightness"));
            // The location name banner is gone after 5 s.
            Assert.DoesNotContain("Rain Alley", game.Do("wait 5", "screen"));
        }

        [Fact]
        public void TheExitMenuGoesBackToPlayOrSavesAndEndsTheDemo()
        {
            var game = NewGame();
            // Escape opens the exit menu with Yes selected. RightArrow moves to No, and Return on
            // No closes the menu.
            var menu = game.Do("Escape", "screen");
            Assert.Contains("text: Save and go back to the title screen?", menu);
            Assert.Contains("selected: Yes", menu);
            Assert.Equal(WorldState.ExitMenu, World.WorldState);
            Assert.Contains("selected: No", game.Do("RightArrow", "screen"));
            Assert.DoesNotContain("title screen?", game.Do("Return", "screen"));
            // Five frames of movement reach x 10, which shows control has returned to gameplay.
            game.Do("hold RightArrow 5");
            Assert.Equal((WorldState.Gameplay, new Vector3(10, 0, 0)), (World.WorldState, PlayerAt));

            // Return on the default Yes saves and loads the title scene, which destroys the world
            // and player.
            var titles = game.Do("Escape", "Return", "wait 1.5", "screen");
            Assert.Contains("scene: MainMenu (3)", titles);
            Assert.Null(WorldController.Instance);
            Assert.Null(GameObject.Find("Player"));
            var saved = SessionManager.Instance.SaveSystem.LoadLastAutoSave().SerializableSessionData.PlayerPosition;
            // The autosave holds the position at the moment of exit.
            Assert.Equal(("docks", new Vector3(10, 0, 0)), (saved.SceneId, saved.Position));
        }

        [Fact]
        public void ActorsFaceTheWayTheyMoveOutsideTheDeadzone()
        {
            Play.Start();
            // A bare BasicActor on a new GameObject is enough to test facing without any scene.
            var actor = new GameObject("Actor").AddComponent<BasicActor>();
            (Vector2 move, Facing facing, IdleFacing idle)[] cases =
            {
                (new Vector2(1, 0), Facing.Right, IdleFacing.DownRight),
                (new Vector2(0.1f, 0.05f), Facing.Right, IdleFacing.DownRight),
                (new Vector2(0, 1), Facing.Up, IdleFacing.UpRight),
                (new Vector2(-1, 1), Facing.UpLeft, IdleFacing.UpLeft),
                (new Vector2(-1, -0.1f), Facing.Left, IdleFacing.UpLeft),
                (new Vector2(0.3f, -1), Facing.Down, IdleFacing.DownRight),
            };
            // Each case sets a movement vector, recomputes facing, and checks both the eight-way
            // facing and the diagonal idle facing. Small moves such as (0.1, 0.05) still count as
            // right.
            foreach (var c in cases)
            {
                actor.MovementDirection = c.move;
                actor.UpdateFacingDirection();
                Assert.Equal((c.facing, c.idle), (actor.GetFacingDirection(), actor.GetIdleFacingDirection()));
            }
            // A screen transition sets facing from the given idle direction and leaves the actor
            // not moving.
            actor.UpdateFacingDirectionOnScreenTransition(IdleFacing.UpLeft);
            Assert.Equal((Facing.UpLeft, false), (actor.GetFacingDirection(), actor.IsMoving));
            // RoundPosition rounds each axis to the nearest integer: 1.6 to 2, -1.4 to -1, 0.2 to
            // 0.
            Assert.Equal(new Vector3(2, -1, 0), BasicActor.RoundPosition(new Vector3(1.6f, -1.4f, 0.2f)));
        }

        [Fact]
        public void AutomaticDoorsWaitForTheirAnimationWhenAskedAndOpenAfterADelay()
        {
            var game = NewGame();
            var door = GameObject.Find("DocksDoor").GetComponent<AutomaticDoorBehaviour>();
            // Asked to wait for its animation, the door stays Closing after 0.4 s and is Closed by
            // 0.6 s.
            door.CloseDoors(true, false);
            Assert.Equal(AutomaticDoorState.Closing, door.AutomaticDoorState);
            game.Do("wait 0.4");
            Assert.Equal(AutomaticDoorState.Closing, door.AutomaticDoorState);
            game.Do("wait 0.2");
            Assert.Equal((AutomaticDoorState.Closed, "Close"), (door.AutomaticDoorState, State(door.Animator)));
            door.OpenDoorsWithDelay(1, false, false);
            // InstantClose cancels the pending delayed open, so the door is still closed after 1.2
            // s.
            door.InstantClose();
            game.Do("wait 1.2");
            Assert.Equal(AutomaticDoorState.Closed, door.AutomaticDoorState);
            door.OpenDoorsWithDelay(1, false, false);
            // A new delayed open of 1 s leaves the door closed at 0.9 s and open by 1.1 s.
            game.Do("wait 0.9");
            Assert.Equal(AutomaticDoorState.Closed, door.AutomaticDoorState);
            game.Do("wait 0.2");
            Assert.Equal((AutomaticDoorState.Open, "Open"), (door.AutomaticDoorState, State(door.Animator)));
        }
    }
}
