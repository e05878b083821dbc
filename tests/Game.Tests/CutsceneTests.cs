/*
 * End-to-end tests drive a running game through GameHost with key presses, timed waits and text
 * dumps of the screen. Each test then checks world state, session data and scene objects against
 * what one of the plaza cutscenes should do. NewGame and InPlaza replay fixed input scripts to
 * reach a known starting point, so every test depends on the timing of those scripts. Three tests
 * instead build cutscene components on fresh GameObjects and call them directly, to check
 * playability rules, move and spawn placement, and that gifts to the deck are not doubled.
 */
using System.Linq;
using Code.Game;
using Code.Game.Behaviours;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Game.Character.Items;
using Code.Game.Cutscene;
using Code.Game.Cutscene.CutsceneActions.Actor;
using Code.Game.Cutscene.CutsceneActions.Item;
using Code.Game.Session;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CutsceneTests
    {
        /// <summary>
        /// Read on every access rather than cached, because scene changes can replace the
        /// controller and one test expects it to be null after the main menu.
        /// </summary>
        private static WorldController World => WorldController.Instance;

        private static SessionData Session => SessionManager.Instance.SessionData;

        private static Vector3 PlayerAt => World.PlayerTransform.position;

        /// <summary>
        /// Vertical anchored position of the top cutscene bar: the tests expect -48 while bars are
        /// shown and 0 when they are hidden or the cutscene has none.
        /// </summary>
        private static float Bars => World.WorldGuiManager.CutsceneBarTop.anchoredPosition.y;

        /// <summary>
        /// Loads by path relative to a Resources folder, so the same asset object comes back that
        /// the game itself loads.
        /// </summary>
        private static T Asset<T>(string path) where T : Object => Resources.Load<T>(path);

        private static CutsceneMeta Meta(string name) => Asset<CutsceneMeta>("Data/CutsceneMeta/New/" + name);

        /// <summary>
        /// Only animator layer 0 is checked, by state name.
        /// </summary>
        private static bool Playing(Animator animator, string state) => animator.GetCurrentAnimatorStateInfo(0).IsName(state);

        /// <summary>A new game on the docks; with the plaza, through the alley to it, whose first arrival starts its opening cutscene.</summary>
        private static GameHost NewGame(string to = "")
        {
            var game = Play.Start();
            // Return and the waits get past the opening screens onto the docks.
            game.Do("Return", "wait 2.5", "Return", "wait 1", "Return", "wait 2");
            // Any other value of to, including the empty default, leaves the game on the docks.
            if (to == "plaza") game.Do("hold RightArrow 90", "Return", "wait 3", "hold RightArrow 160", "Return", "wait 3");
            return game;
        }

        /// <summary>...and past the opening cutscene's dialog, the player where the gate leaves it.</summary>
        private static GameHost InPlaza()
        {
            var game = NewGame("plaza");
            // The wait lets the first thought finish typing, and Return closes it.
            game.Do("wait 4", "Return", "wait 1");
            return game;
        }

        /// <summary>From the gate to the fixer, and through his cutscene.</summary>
        private static void Fixer(GameHost game) => game.Do("hold UpArrow 15", "Return", "wait 3", "Return", "wait 1.5", "Return", "wait 1", "Return", "wait 2");

        /// <summary>To the alley and back: the plaza is built again.</summary>
        private static void Reload(GameHost game) => game.Do("hold LeftArrow 15", "Return", "wait 3", "hold RightArrow 15", "Return", "wait 3");

        [Fact]
        public void TheFirstArrivalFadesInOnItsOwnCutsceneWithBarsAThoughtAndAnObjectiveThenAutosaves()
        {
            var game = NewGame("plaza");
            // Half way through, the line is still typing, so its end must not be on screen yet.
            var typing = game.Do("wait 1.5", "screen");
            // -48 is the bars' shown position, so this cutscene uses bars.
            Assert.Equal((WorldState.Cutscene, -48f), (World.WorldState, Bars));
            Assert.Contains("text: Kai", typing);
            Assert.Contains("image: icon_think", typing);
            Assert.True(World.WorldGuiManager.mainDialog.isActiveAndEnabled);
            Assert.DoesNotContain("around here.", typing);
            Assert.Equal(new Color(1, 0.8f, 0.5f), GameObject.Find("Lamp").GetComponent<Light>().color);
            // Return during typing shows the whole line at once instead of closing it.
            Assert.Contains("text: Out of the rain at last. The fixer should be around here.", game.Do("Return", "screen"));

            // The next Return ends the dialog, and the cutscene then hands out the objective and
            // ends.
            var played = game.Do("wait 0.3", "Return", "wait 1", "screen");
            Assert.Contains("text: Find the fixer in the plaza", played);
            Assert.DoesNotContain("icon_think", played);
            Assert.Equal((WorldState.Gameplay, 0f), (World.WorldState, Bars));
            Assert.Equal("PlazaMeetFixer", Session.PlayerCharacterSheet.Objectives.Single().ShortDescriptionLocalisedStringId);
            // The autosave written after the cutscene already lists its guid, so the arrival is
            // not replayed from that save.
            Assert.Contains(Meta("PlazaArrival").JmGuid, SessionManager.Instance.SaveSystem.LoadLastAutoSave().SerializableSessionData.CompletedCutscenes);

            // The plaza is built again in Gameplay, showing the first-arrival cutscene does not
            // replay.
            Reload(game);
            Assert.Equal(("plaza", WorldState.Gameplay), (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, World.WorldState));
        }

        [Fact]
        public void ReturnAtTheFixersSignPlaysHisFramesInOrderAndTheCameraComesBackToThePlayer()
        {
            var game = InPlaza();
            var deck = Session.PlayerCharacterSheet.Deck;
            // Counts taken before the talk, so each gift can be checked as exactly one more.
            var (software, hardware) = (deck.AvailableSoftware.Count, deck.AvailableHardware.Count);
            var fixer = GameObject.Find("Fixer");
            Assert.Contains("image: sign_exclamation", game.Do("hold UpArrow 15", "screen"));
            var talk = game.Do("Return", "wait 1", "screen");
            Assert.Contains("text: Fixer", talk);
            Assert.True(World.WorldGuiManager.dialog.isActiveAndEnabled);
            Assert.True(Playing(fixer.GetComponent<Animator>(), "TalkDownRight"));
            // While the fixer speaks the camera follows him at a z offset of -866, rounded to
            // whole units.
            Assert.Equal(Mathf.Round(fixer.transform.position.z - 866), World.CameraFollow.transform.position.z);
            Assert.Contains("text: Kai! Word is you need tools. Take these.", game.Do("wait 2", "screen"));

            var door = GameObject.Find("FixerDoor").GetComponent<AutomaticDoorBehaviour>();
            Assert.Contains("audio: sfx_door_open", game.Do("Return", "wait 0.1", "screen"));
            Assert.True(Playing(fixer.GetComponent<Animator>(), "Wave"));
            var gift = game.Do("wait 1.5", "screen");
            Assert.Contains("text: Decompile", gift);
            Assert.Contains("text: Pull a target's code apart. Cyberware.", gift);
            Assert.Equal((AutomaticDoorState.Open, software + 1), (door.AutomaticDoorState, deck.AvailableSoftware.Count));
            var chip = game.Do("Return", "wait 1", "screen");
            Assert.Contains("text: Coolant Loop", chip);
            // Screen lines are joined with " / " so the four stat lines can be matched in order as
            // one substring.
            Assert.Contains("text: +1 / text: 0 / text: 0 / text: +6", string.Join(" / ", chip.Split('\n')));
            Assert.Equal(hardware + 1, deck.AvailableHardware.Count);

            var end = game.Do("Return", "wait 2", "screen");
            Assert.Contains("text: Stop the drone by the fountain", end);
            Assert.Equal((WorldState.Gameplay, AutomaticDoorState.Closed), (World.WorldState, door.AutomaticDoorState));
            // The first objective (meet the fixer) is now complete and the drone objective just
            // added is still open.
            Assert.Equal(new[] { true, false }, Session.PlayerCharacterSheet.Objectives.Select(o => o.Complete));
            // The camera is back on the player at the same -866 offset.
            Assert.Equal(PlayerAt.z - 866, World.CameraFollow.transform.position.z);
            // Talking again plays a different line, since his first cutscene is already played.
            Assert.Contains("text: Back already, Kai? That drone won't stop itself.", game.Do("Return", "wait 3", "screen"));
        }

        [Fact]
        public void TheGuardWalksThePlayerBackUntilTheFixerIsSeenThenTheLastTrainEndsTheDemo()
        {
            var game = InPlaza();
            // Walking far enough right starts the guard's cutscene.
            Assert.Contains("text: Guard", game.Do("hold RightArrow 140", "screen"));
            Assert.Equal(WorldState.Cutscene, World.WorldState);
            game.Do("wait 3", "Return", "wait 1");
            // The guard leaves the player at x = 112.
            Assert.Equal((WorldState.Gameplay, new Vector3(112, 0, 0)), (World.WorldState, PlayerAt));

            game.Do("hold LeftArrow 128");
            // Back to the gate, then the fixer's cutscene, which is what stops the guard from
            // turning the player back.
            Fixer(game);
            // The same walk right now reaches the train's sign with no guard cutscene.
            Assert.Contains("image: sign_exclamation", game.Do("hold DownArrow 15", "hold RightArrow 165", "screen"));
            Assert.Equal(WorldState.Gameplay, World.WorldState);
            Assert.Contains("text: The last train out of the city. Thanks for playing!", game.Do("Return", "wait 3", "screen"));
            Assert.Contains("scene: MainMenu (3)", game.Do("Return", "wait 2", "screen"));
            // Going back to the main menu leaves no world controller.
            Assert.Null(WorldController.Instance);
        }

        [Fact]
        public void TheChestOpensWithoutBarsGivesAPatchAndAKeycardAndStaysOpenAfterAReload()
        {
            var game = InPlaza();
            var items = Session.PlayerCharacterSheet.Inventory.Items.Count;
            var opening = game.Do("hold DownArrow 15", "Return", "wait 0.1", "screen");
            Assert.Contains("audio: sfx_chest_open", opening);
            var chest = GameObject.Find("PlazaChest");
            Assert.True(Playing(chest.GetComponent<Animator>(), "open"));
            // The chest opens without its particle effect.
            Assert.False(chest.GetComponentInChildren<ParticleSystem>().isPlaying);
            // A cutscene is running, but the bars stay at 0 because this one has none.
            Assert.Equal((WorldState.Cutscene, 0f), (World.WorldState, Bars));
            Assert.Contains("text: Inside: a Health Patch and a keycard.", game.Do("wait 2.5", "screen"));
            // Only the patch goes to the inventory; the keycard goes to the quest items.
            Assert.Equal(items + 1, Session.PlayerCharacterSheet.Inventory.Items.Count);
            Assert.Equal(Asset<BaseItem>("Data/Items/HealthPatch"), Session.PlayerCharacterSheet.Inventory.Items.Last());
            Assert.Equal(Asset<BaseItem>("Data/Items/Keycard"), Session.PlayerCharacterSheet.QuestItems.Single());

            game.Do("Return", "wait 1");
            Reload(game);
            chest = GameObject.Find("PlazaChest");
            // After the reload the chest shows its open state again and its cutscene is no longer
            // playable.
            Assert.True(Playing(chest.GetComponent<Animator>(), "open"));
            Assert.False(chest.GetComponentInChildren<ParticleSystem>().isPlaying);
            Assert.False(chest.GetComponent<CutsceneData>().IsCutscenePlayable());
        }

        [Fact]
        public void FSkipsTheFountainStraightToItsSkipFramesAndItCountsAsPlayed()
        {
            var game = InPlaza();
            var sheet = Session.PlayerCharacterSheet;
            (sheet.Health, sheet.Magic) = (100, 10);
            var shaking = game.Do("hold UpArrow 15", "hold RightArrow 60", "Return", "wait 0.5", "screen");
            Assert.Contains("text: <key_f> Skip", shaking);
            Assert.Contains("sprite: pigeon", shaking);
            Assert.NotEqual(Vector3.zero, World.CameraShake.transform.localPosition);
            Assert.True(GameObject.Find("Fountain").GetComponent<ParticleSystem>().isPlaying);

            // F starts a fade: an overlay that is only partly opaque.
            Assert.Contains("image: [Overlay] (0, 0, 0, 0.", game.Do("F", "wait 0.5", "screen"));
            var after = game.Do("wait 2", "screen");
            // Neither the normal frames' dialog nor the fountain's sign comes back once the skip
            // is over.
            Assert.DoesNotContain("Cool water", after);
            Assert.DoesNotContain("sign_exclamation", after);
            Assert.Equal((WorldState.Gameplay, Vector3.zero, 200, 30), (World.WorldState, World.CameraShake.transform.localPosition, sheet.Health, sheet.Magic));
            // A skipped cutscene is recorded as completed, just as a played one is.
            Assert.Contains(Meta("PlazaFountain"), Session.CompletedCutscenes);
        }

        [Fact]
        public void TheDroneClosesInSpeaksAndFightsAndOnceBeatenCountsAsPlayedAndStaysGone()
        {
            var game = InPlaza();
            var drone = GameObject.Find("Drone");
            var start = drone.transform.position.x;
            // Half a second after Return the drone is still closing in and has not spoken.
            Assert.DoesNotContain("INTRUDER", game.Do("hold DownArrow 20", "hold RightArrow 90", "Return", "wait 0.5", "screen"));
            // It has moved left by at least one unit but not past x = 16.
            Assert.InRange(drone.transform.position.x, 16, start - 1);
            Assert.Contains("text: INTRUDER DETECTED. PURGING.", game.Do("wait 2.5", "screen"));
            var battle = game.Do("Return", "wait 4", "screen");
            Assert.Contains("scene: Battle (2)", battle);
            Assert.Contains("sprite: enemy_drone", battle);
            Assert.Contains("sprite: backdrop_docks_sky", battle);
            // Not yet completed while the battle is still running.
            Assert.DoesNotContain(Meta("PlazaDrone"), Session.CompletedCutscenes);

            // Waits for the battle tutorial's text, then dismisses it.
            game.Until("text: Your turn timer fills");
            game.Do("wait 0.3", "Return", "wait 0.3", "Return");
            while (!game.Until("selected: Attack", "text: Intrusion repelled").Contains("Intrusion repelled")) game.Do("Return", "wait 0.2", "Return");
            var back = game.Do("Return", "wait 0.1", "Return", "wait 5", "screen");
            // Back in the plaza, the drone is no longer in the scene and its cutscene now counts
            // as played.
            Assert.Contains("scene: plaza (7)", back);
            Assert.DoesNotContain("npc_drone", back);
            Assert.Contains(Meta("PlazaDrone"), Session.CompletedCutscenes);
            Assert.Equal(WorldState.Gameplay, World.WorldState);
        }

        [Fact]
        public void TheTaxiWarpsToTheDocks()
        {
            var game = InPlaza();
            Assert.Contains("text: Back to the docks? Hop in.", game.Do("hold UpArrow 15", "hold RightArrow 120", "Return", "wait 2", "screen"));
            var docks = game.Do("Return", "wait 3", "screen");
            Assert.Contains("scene: docks (4)", docks);
            // The taxi leaves the player at the docks' origin.
            Assert.Equal((WorldState.Gameplay, Vector3.zero), (World.WorldState, PlayerAt));
        }

        [Fact]
        public void MovesAndSpawnsUnderAParentAwayFromTheOriginPutTheirObjectAtTheirTarget()
        {
            // Only needed for a running world; the test works on its own objects.
            NewGame();
            var parent = new GameObject("Parent").transform;
            // The parent is away from the origin so local and world coordinates differ: the
            // target's world position is (116, 0, 82).
            parent.position = new Vector3(100, 0, 50);
            var (actor, target) = (new GameObject("Actor").transform, new GameObject("Target").transform);
            actor.SetParent(parent, false);
            target.SetParent(parent, false);
            target.localPosition = new Vector3(16, 0, 32);
            var move = new GameObject("Move").AddComponent<ActorMove>();
            (move.GameObjectToMove, move.TargetTransform, move.SetInstantly) = (actor.gameObject, target, true);
            move.PerformAction();
            // An instant move uses the target's world position, not its local one.
            Assert.Equal(target.position, actor.position);
            // A move to a local target, cut short as a skip does: the object stands where the move ends.
            (actor.localPosition, move.SetInstantly, move.TargetIsLocalToObject) = (Vector3.zero, false, true);
            move.PerformAction();
            move.CancelAction();
            Assert.Equal(target.localPosition, actor.localPosition);

            var spawn = new GameObject("Spawn").AddComponent<ActorSpawn>();
            (spawn.Prefab, spawn.Parent, spawn.Name, spawn.transform.position) = (new GameObject("Crate"), parent.gameObject, "Spawned", new Vector3(-16, 0, 48));
            spawn.PerformAction();
            // The spawned copy is found under the parent by its given name, at the spawner's world
            // position.
            Assert.Equal(spawn.transform.position, parent.Find("Spawned").position);
        }

        [Fact]
        public void ACutscenePlaysWhenNewOrReplayableWithEveryRequiredOneAndNotEveryLockOnePlayed()
        {
            var game = InPlaza();
            // InPlaza has already played the arrival; the fixer and the chest are still unplayed.
            var (played, fixer, chest) = (Meta("PlazaArrival"), Meta("PlazaFixer"), Meta("PlazaChest"));
            var data = new GameObject("Cutscene").AddComponent<CutsceneData>();
            bool Playable(bool replayable, CutsceneMeta meta, CutsceneMeta[] required, CutsceneMeta[] locks)
            {
                (data.IsReplayable, data.CutsceneMeta) = (replayable, meta);
                (data.RequiredCutscenes, data.LockCutscenes) = (required.ToList(), locks.ToList());
                return data.IsCutscenePlayable();
            }
            var none = new CutsceneMeta[0];
            // An unplayed cutscene plays, a played one plays only if replayable, and required ones
            // must all be played: the chest's missing one blocks it.
            Assert.True(Playable(false, fixer, none, none));
            Assert.False(Playable(false, played, none, none));
            Assert.True(Playable(true, played, none, none));
            Assert.False(Playable(true, fixer, new[] { played, chest }, none));
            Assert.True(Playable(true, fixer, new[] { played }, none));
            // Lock cutscenes block only when every one is played, so the unplayed chest keeps it
            // open.
            Assert.True(Playable(true, fixer, none, new[] { played, chest }));
            Assert.False(Playable(true, fixer, none, new[] { played }));
            // With no meta, or with the component disabled, it is never playable.
            Assert.False(Playable(true, null, none, none));
            data.enabled = false;
            Assert.False(Playable(true, fixer, none, none));
        }

        [Fact]
        public void SoftwareAndHardwareGivenAgainAreNotAddedAgain()
        {
            NewGame();
            var deck = Session.PlayerCharacterSheet.Deck;
            var software = new GameObject("GiveSoftware").AddComponent<ItemGiveSoftware>();
            (software.ShowDialog, software.Software) = (false, Asset<BaseSoftware>("Data/Equipment/Software/Decompile"));
            var hardware = new GameObject("GiveHardware").AddComponent<ItemGiveHardware>();
            (hardware.ShowDialog, hardware.Hardware) = (false, Asset<BaseHardware>("Data/Equipment/Hardware/CoolantLoop"));
            // Expected counts: one more software and one more hardware than at the start.
            var counts = (deck.AvailableSoftware.Count + 1, deck.AvailableHardware.Count + 1);
            // Two rounds, so the second gift of the same software and hardware must add nothing.
            for (int i = 0; i < 2; i++)
            {
                software.PerformAction();
                hardware.PerformAction();
            }
            Assert.Equal(counts, (deck.AvailableSoftware.Count, deck.AvailableHardware.Count));
            // The deck holds a copy, not the loaded asset itself.
            Assert.NotSame(software.Software, deck.AvailableSoftware.Last());
        }
    }
}
