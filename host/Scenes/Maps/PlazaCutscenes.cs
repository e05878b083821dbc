// The plaza's cutscenes, as the cutscene editor makes them: an object tagged "Cutscene" with its CutsceneData
// (and, where the player starts it, a CutsceneBehaviour on a trigger box), its frames under "Main Frames" and
// "Skip Frames" and their actions as children, each cutscene with its CutsceneMeta asset. The editor's own
// CreateCutsceneFrame and CreateCutsceneAction build the hierarchy. An action's point (ActorMove, ActorSpawn)
// is where its object stands: a point of the map before WorldController stretches the scenery.
using Code.Game;
using Code.Game.Behaviours;
using Code.Game.Cutscene;
using Code.Game.Cutscene.CutsceneActions;
using Code.Game.Cutscene.CutsceneActions.Actor;
using Code.Game.Cutscene.CutsceneActions.Audio;
using Code.Game.Cutscene.CutsceneActions.Camera;
using Code.Game.Cutscene.CutsceneActions.Character;
using Code.Game.Cutscene.CutsceneActions.Game;
using Code.Game.Cutscene.CutsceneActions.Item;
using Code.Game.Cutscene.CutsceneActions.Objective;
using Code.Game.Cutscene.CutsceneActions.World;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Game.Character.Items;
using Code.Game.Entities;
using Code.Game.ScriptableObjects.Battle;
using Code.Game.ScriptableObjects.Objectives;
using StandIn;
using UnityEngine;
using Dialog = Code.Game.Cutscene.CutsceneActions.Dialog.Dialog;

namespace Host
{
    internal static class PlazaCutscenes
    {
        /// <summary>What the plaza's cutscenes act on.</summary>
        public sealed class Map
        {
            public Transform Scenery;
            public PlayerEntity Player;
            public BasicActor Fixer, Guard, Drone;
            public AutomaticDoorBehaviour Door;
            public Light Lamp;
            public ParticleSystem Fountain;
        }

        public static void Create(Map map)
        {
            var meetFixer = Build.Asset<Objective>("Data/Objectives/PlazaMeetFixer");
            var stopDrone = Build.Asset<Objective>("Data/Objectives/PlazaStopDrone");

            // On the first arrival (it starts on black): fade in under the lamp's new light, think aloud, an objective.
            var arrival = Data("PlazaArrival", map, Vector3.zero);
            (arrival.AutoPlayOnSceneStart, arrival.IsReplayable) = (true, false);
            var frame = Frame(arrival);
            Do<CameraFade>(frame).CameraFadeType = CameraFadeType.FadeOut;
            var light = Do<SetLightColor>(frame);
            (light.Light, light.Color) = (map.Lamp, new Color(1, 0.8f, 0.5f));
            Say(Frame(arrival), "PlazaPlayer", "PlazaArrival", true).IsPlayerThinking = true;
            Do<NewObjectiveAction>(Frame(arrival)).Objective = meetFixer;

            // Return at the fixer: the camera goes to him, he turns, talks, opens his door, waves, hands over software and hardware and shuts
            // the door; then the item sound.
            var fixer = Data("PlazaFixer", map, map.Fixer.transform.localPosition);
            Trigger<CutsceneBehaviour>(fixer, new Vector3(48, 16, 48));
            (fixer.IsReplayable, fixer.FollowPlayerPostCutscene) = (false, true);
            frame = Frame(fixer);
            var follow = Do<CameraFollowTarget>(frame);
            (follow.Target, follow.UseTime, follow.Time) = (map.Fixer.gameObject, true, 0.5f);
            var turn = Do<ActorSetAnimationFromFacingDirection>(frame);
            (turn.AnimatingActor, turn.TargetTransform, turn.HasVerticalAnimations, turn.SetAnimationFromFacingType) = (map.Fixer, map.Player.transform, true, SetAnimationFromFacingType.Talk);
            var talk = Say(Frame(fixer), "PlazaFixer", "PlazaFixer", false, map.Fixer);
            (talk.TargetTransform, talk.HasVerticalAnimations) = (map.Player.transform, true);
            frame = Frame(fixer);
            Do<AutomaticDoorOpenClose>(frame).AutomaticDoorBehaviour = map.Door;
            var wave = Do<ActorSetAnimation>(frame);
            (wave.Actor, wave.Trigger, wave.WaitForAnimationToComplete) = (map.Fixer, "Wave", true);
            Do<ItemGiveSoftware>(Frame(fixer)).Software = Build.Asset<BaseSoftware>("Data/Equipment/Software/Decompile");
            Do<ItemGiveHardware>(Frame(fixer)).Hardware = Build.Asset<BaseHardware>("Data/Equipment/Hardware/CoolantLoop");
            frame = Frame(fixer);
            var close = Do<AutomaticDoorOpenClose>(frame);
            (close.AutomaticDoorBehaviour, close.AutomaticDoorDirection) = (map.Door, AutomaticDoorDirection.Close);
            Do<CompleteObjectiveAction>(frame).Objective = meetFixer;
            Do<NewObjectiveAction>(frame).Objective = stopDrone;
            Do<AudioPlayGuiSfx>(Frame(fixer)).GuiSfx = GuiSFX.ReceiveItem; // once the door is shut, when the dialog's confirm sound has ended

            // The fixer again, as often as the player likes, once the first talk has been had.
            var again = Data("PlazaFixerAgain", map, map.Fixer.transform.localPosition);
            Trigger<CutsceneBehaviour>(again, new Vector3(48, 16, 48));
            again.RequiredCutscenes.Add(fixer.CutsceneMeta);
            Say(Frame(again), "PlazaFixer", "PlazaFixerAgain", false, map.Fixer);

            // Walking east to the train before the fixer has been seen: the guard speaks and the player is walked back.
            var guard = Data("PlazaGuard", map, new Vector3(144, 0, 0));
            Trigger<CutsceneBehaviour>(guard, new Vector3(16, 16, 320));
            guard.AutoPlayOnEnterTrigger = true;
            guard.LockCutscenes.Add(fixer.CutsceneMeta);
            var stop = Say(Frame(guard), "PlazaGuard", "PlazaGuard", false, map.Guard);
            (stop.TalkTrigger, stop.PostDialogTrigger) = ("TalkDownLeft", "IdleDownLeft");
            var back = Do<ActorMove>(Frame(guard));
            (back.GameObjectToMove, back.Speed, back.transform.position) = (map.Player.gameObject, 60, new Vector3(112, 0, 0));

            // The chest: it opens (and stays open), then a patch and a keycard, whose door becomes a side objective; no black bars.
            var chest = Data("PlazaChest", map, new Vector3(-144, 0, -64));
            Trigger<CutsceneBehaviour>(chest, new Vector3(48, 16, 48));
            (chest.IsReplayable, chest.UseBlackBars) = (false, false);
            Chest(chest);
            frame = Frame(chest);
            Do<ItemOpenChest>(frame);
            Do<AudioPlayOneShot>(frame).AudioSource = chest.GetComponent<AudioSource>();
            frame = Frame(chest);
            Do<ItemGiveItem>(frame).Item = Build.Asset<BaseItem>("Data/Items/HealthPatch");
            Do<ItemGiveQuestItem>(frame).Item = Build.Asset<BaseItem>("Data/Items/Keycard");
            Do<NewObjectiveAction>(frame).Objective = Build.Asset<Objective>("Data/Objectives/PlazaKeycard");
            Say(frame, null, "PlazaChest", false);

            // The fountain, skippable: it rumbles, sprays and startles a pigeon, then restores health and magic.
            var fountain = Data("PlazaFountain", map, map.Fountain.transform.localPosition);
            Trigger<CutsceneBehaviour>(fountain, new Vector3(48, 16, 48));
            (fountain.IsReplayable, fountain.IsSkippable) = (false, true);
            frame = Frame(fountain);
            Do<CameraShakeStart>(frame).Amount = 4;
            Do<ActorStartParticleSystem>(frame).ParticleSystem = map.Fountain;
            var pigeon = Do<ActorSpawn>(frame);
            (pigeon.Prefab, pigeon.Name, pigeon.transform.position) = (Engine.GetPrefab("Pigeon"), "Pigeon", new Vector3(-16, 0, 48));
            Do<DebugAction>(frame).Message = "The fountain rumbles";
            Do<WaitAction>(Frame(fountain)).WaitFor = 2;
            Do<CameraShakeEnd>(Frame(fountain));
            frame = Frame(fountain);
            Say(frame, null, "PlazaFountain", false);
            Restore(frame);
            frame = Frame(fountain, CutsceneFramesType.Skip);
            Do<CameraShakeEnd>(frame);
            Restore(frame);

            // The drone: it closes in and speaks, then the fight; once beaten, the initialiser keeps it gone.
            var drone = Data("PlazaDrone", map, map.Drone.transform.localPosition);
            var battle = Trigger<CutsceneAndBattleBehaviour>(drone, new Vector3(48, 16, 48));
            (battle.EnemyNames, battle.BattleBackdropSet) = (Build.Asset<EnemyNames>("Data/Encounters/DocksDrone"), Build.Asset<BattleBackdropSet>("Data/Backdrops/Docks"));
            drone.IsReplayable = false;
            frame = Frame(drone);
            var closeIn = Do<ActorMove>(frame);
            (closeIn.GameObjectToMove, closeIn.Speed, closeIn.transform.position) = (map.Drone.gameObject, 40, new Vector3(16, 0, -64));
            var scan = Do<DebugWaitAction>(frame);
            (scan.WaitFor, scan.Message) = (1, "The drone scans");
            Say(Frame(drone), "PlazaDrone", "PlazaDrone", true);
            var gone = Data("PlazaDroneGone", map, Vector3.zero);
            gone.IsInitialiser = true;
            gone.RequiredCutscenes.Add(drone.CutsceneMeta);
            frame = Frame(gone);
            var hide = Do<EnableDisableAction>(frame);
            (hide.GameObjectToAffect, hide.EnableDisableSetting) = (map.Drone.gameObject, EnableDisableSetting.Disable);
            Do<CompleteObjectiveAction>(frame).Objective = stopDrone;

            // The taxi back to the docks, and the last train, which ends the demo.
            var taxi = Data("PlazaTaxi", map, new Vector3(96, 0, 64));
            Trigger<CutsceneBehaviour>(taxi, new Vector3(48, 16, 48));
            Say(Frame(taxi), null, "PlazaTaxi", false);
            Do<GameChangeScene>(Frame(taxi)).SceneId = "docks";
            var train = Data("PlazaTrain", map, new Vector3(208, 0, 0));
            Trigger<CutsceneBehaviour>(train, new Vector3(48, 16, 96));
            Say(Frame(train), null, "PlazaTrain", true);
            Do<GameEndDemo>(Frame(train));
        }

        private static CutsceneData Data(string meta, Map map, Vector3 position)
        {
            var data = Build.Add<CutsceneData>(meta, map.Scenery);
            data.tag = "Cutscene";
            data.transform.localPosition = position;
            data.CutsceneMeta = Build.Asset<CutsceneMeta>("Data/CutsceneMeta/New/" + meta);
            return data;
        }

        private static T Trigger<T>(CutsceneData data, Vector3 size) where T : CutsceneBehaviour
        {
            var behaviour = data.gameObject.AddComponent<T>();
            behaviour.CutsceneData = data;
            var box = data.gameObject.AddComponent<BoxCollider>();
            (box.isTrigger, box.size) = (true, size);
            return behaviour;
        }

        /// <summary>A chest on the cutscene's object: closed until its "open" state, sparkling until then, with its sound.</summary>
        private static void Chest(CutsceneData data)
        {
            data.gameObject.AddComponent<SpriteRenderer>().sprite = Build.Sprite("chest");
            var controller = Engine.Art<RuntimeAnimatorController>("Chest");
            if (controller.States.Count == 0) controller.States.AddRange(new[] { new RuntimeAnimatorController.State { name = "closed" }, new RuntimeAnimatorController.State { name = "open", length = 0.5f } });
            data.gameObject.AddComponent<Animator>().runtimeAnimatorController = controller;
            var chest = data.gameObject.AddComponent<ChestBehaviour>();
            chest.CutsceneMeta = data.CutsceneMeta;
            chest.ParticleSystem = Build.Add<ParticleSystem>("Sparkle", data.transform);
            chest.ParticleSystem.Play(); // Play On Awake
            var sound = data.gameObject.AddComponent<AudioSource>();
            sound.clip = Build.Clip("sfx_chest_open");
            sound.clip.length = 1;
        }

        private static CutsceneFrame Frame(CutsceneData data, CutsceneFramesType type = CutsceneFramesType.Main) => data.CreateCutsceneFrame(true, type);

        private static T Do<T>(CutsceneFrame frame) where T : BaseCutsceneAction => (T)frame.CreateCutsceneAction(typeof(T));

        private static Dialog Say(CutsceneFrame frame, string title, string body, bool main, BasicActor actor = null)
        {
            var dialog = Do<Dialog>(frame);
            (dialog.LocalisedTitleTextId, dialog.LocalisedBodyTextId, dialog.IsMainDialog, dialog.Actor) = (title ?? string.Empty, body, main, actor);
            dialog.TalkTrigger = dialog.PostDialogTrigger = string.Empty; // as the inspector saves an unset string
            return dialog;
        }

        private static void Restore(CutsceneFrame frame)
        {
            var restore = Do<CharacterIncreaseHealthAndMagic>(frame);
            (restore.Health, restore.Magic) = (100, 20);
        }
    }
}
