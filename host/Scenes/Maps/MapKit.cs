// The parts the maps are made of, as their scene files hold them: the "Tilemap" and "Scenery" roots, the
// "Player", the camera rig, trigger zones, portals, an automatic door, an NPC on a path and the scene
// initializer. Positions under Scenery are in its own units: WorldController stretches Scenery by
// (1, 2, 1.1547) when the map is ready, so a local z of 100 ends at a world z of 115.47.
using System.Collections.Generic;
using System.Linq;
using Code.Game.Behaviours;
using Code.Game.Behaviours.Pathing;
using Code.Game.CameraUtils;
using Code.Game.Entities;
using Code.Game.PostProcessing;
using Code.Game.PostProcessing.Fisheye;
using KinoPostProcessing.Glitch;
using StandIn;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Host
{
    internal static class MapKit
    {
        /// <summary>The map's floor and scenery roots, and its ambient light as its lighting settings hold it.</summary>
        public static Transform Roots(string tiles, Material tileMaterial, Color ambientLight)
        {
            var tilemap = Build.Add<SpriteRenderer>("Tilemap");
            tilemap.sprite = Build.Sprite(tiles);
            tilemap.sharedMaterial = tileMaterial;
            RenderSettings.ambientLight = ambientLight;
            return Build.Go("Scenery").transform;
        }

        /// <summary>The player: PlayerEntity, its Animator, a CharacterController, a sprite whose material has
        /// a _Brightness, and a Rigidbody that physics pushes can move.</summary>
        public static PlayerEntity Player(Vector3 position)
        {
            var go = Build.Go("Player");
            go.tag = "Player";
            go.transform.position = position;
            var player = go.AddComponent<PlayerEntity>();
            player.Gravity = 0;
            player.CharacterController = go.AddComponent<CharacterController>();
            player.CharacterController.radius = 8;
            player.CharacterController.height = 16;
            player.Animator = Actor(go, "Player", "Run");
            player.SpriteRenderer = go.AddComponent<SpriteRenderer>();
            player.SpriteRenderer.sprite = Build.Sprite("player");
            player.SpriteRenderer.sharedMaterial = Engine.Art<Material>("SpriteBrightness");
            var body = go.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.drag = 5;
            return player;
        }

        /// <summary>An Animator whose controller has the idle states by idle facing and the walk (and run)
        /// states by facing that BasicActor and PlayerEntity play.</summary>
        private static Animator Actor(GameObject go, string controller, params string[] more)
        {
            var animator = go.AddComponent<Animator>();
            var idle = System.Enum.GetNames(typeof(IdleFacing)).Select(f => "Idle" + f);
            var moving = new[] { "Walk" }.Concat(more).SelectMany(m => System.Enum.GetNames(typeof(Facing)).Select(f => m + f));
            animator.runtimeAnimatorController = Controller(controller, idle.Select(s => (s, 1f)).Concat(moving.Select(s => (s, 0.6f))));
            return animator;
        }

        /// <summary>The named animator controller, given these states (name, seconds) when first made.</summary>
        public static RuntimeAnimatorController Controller(string name, IEnumerable<(string state, float length)> states)
        {
            var c = Engine.Art<RuntimeAnimatorController>(name);
            if (c.States.Count == 0) c.States.AddRange(states.Select(s => new RuntimeAnimatorController.State { name = s.state, length = s.length }));
            return c;
        }

        /// <summary>The camera rig: CameraFollow on the player, CameraShake over the tilted camera, and
        /// BattleGlitch with a volume of the four battle-transition effects; a rainy rig adds rain (an animated sheet)
        /// and its sound.</summary>
        public static CameraFollow CameraRig(PlayerEntity player, bool rainy)
        {
            var rig = Build.Add<CameraFollow>(rainy ? "CameraContainerRainy" : "CameraContainer");
            rig.target = player.gameObject;
            (rig.Snap, rig.Speed) = (true, 0.15f);
            (rig.YOffset, rig.ZOffset) = (500, 866);
            var shake = Build.Add<CameraShake>("CameraShake", rig.transform);
            var camera = Build.Add<Camera>("Camera", shake.transform);
            camera.tag = "MainCamera";
            camera.orthographic = true;
            camera.orthographicSize = 180;
            camera.gameObject.AddComponent<CameraSetAngle>();
            rig.Camera = shake.Camera = camera;

            var glitch = Build.Add<BattleGlitch>("BattleGlitch", rig.transform);
            glitch.PostProcessVolume = glitch.gameObject.AddComponent<PostProcessVolume>();
            glitch.PostProcessVolume.isGlobal = true;
            var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
            profile.name = "BattleGlitch";
            profile.AddSettings<Fisheye>();
            profile.AddSettings<AnalogGlitch>();
            profile.AddSettings<Whirl>();
            profile.AddSettings<ZoomBlur>();
            glitch.PostProcessVolume.sharedProfile = profile;

            if (rainy)
            {
                var particles = Build.Add<ParticleSystem>("Rain", rig.transform);
                particles.Play(); // Play On Awake
                var rain = particles.gameObject;
                rain.AddComponent<Animator>().runtimeAnimatorController = Controller("Rain", new[] { ("Fall", 1f) });
                rain.AddComponent<RainBehaviour>();
                var sound = Build.Add<AudioSource>("RainSound", rig.transform);
                sound.clip = Build.Clip("rain_loop");
                sound.clip.length = 12;
                sound.loop = true;
            }
            return rig;
        }

        /// <summary>A behaviour on a trigger box under the parent.</summary>
        public static T Zone<T>(string name, Transform parent, Vector3 position, Vector3 size) where T : Component
        {
            var zone = Build.Add<T>(name, parent);
            zone.transform.localPosition = position;
            var box = zone.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            return zone;
        }

        /// <summary>A portal with its arrow, and the ids the editor's portal tool sets.</summary>
        public static PortalBehaviour Portal(string id, Transform scenery, Vector3 position, string targetMap, string targetPortal, Vector3 spawn)
        {
            var portal = Zone<PortalBehaviour>(id, scenery, position, new Vector3(32, 16, 160));
            (portal.PortalId, portal.TargetMap, portal.TargetPortal, portal.PlayerSpawnPosition) = (id, targetMap, targetPortal, spawn);
            var arrow = Build.Add<SpriteRenderer>("Arrow", portal.transform);
            arrow.sprite = Build.Sprite("portal_arrow");
            arrow.gameObject.AddComponent<PortalArrow>();
            return portal;
        }

        /// <summary>A sliding door, open or closed, whose animator has timed Open and Close states and starts in the one it shows.</summary>
        public static AutomaticDoorBehaviour Door(string name, Transform scenery, Vector3 position, AutomaticDoorState state = AutomaticDoorState.Open)
        {
            var door = Build.Add<SpriteRenderer>(name, scenery);
            door.sprite = Build.Sprite("door");
            door.transform.localPosition = position;
            var animator = door.gameObject.AddComponent<Animator>();
            var (open, close) = (("Open", 0.5f), ("Close", 0.5f));
            animator.runtimeAnimatorController = state == AutomaticDoorState.Open ? Controller("Door", new[] { open, close }) : Controller("DoorClosed", new[] { close, open });
            var doors = door.gameObject.AddComponent<AutomaticDoorBehaviour>();
            doors.AutomaticDoorState = state;
            doors.AudioSource = door.gameObject.AddComponent<AudioSource>();
            doors.OpenSfx = Clip("sfx_door_open");
            doors.CloseSfx = Clip("sfx_door_close");
            return doors;
        }

        private static AudioClip Clip(string name)
        {
            var clip = Build.Clip(name);
            clip.length = 1;
            return clip;
        }

        /// <summary>A Pather at the position with its nodes (local positions, and the seconds to pause at
        /// each) and an NPC walking them: BasicActor, PathingObject, a kinematic body so that the node
        /// triggers see it, and the triggers that pause it while the player is near.</summary>
        public static Pather Npc(string name, Vector3 position, float speed, params (Vector3 at, float pause)[] nodes)
        {
            var pather = Build.Add<Pather>(name + "Path");
            pather.transform.position = position;
            pather.Speed = speed;
            pather.StartPathingObjectAtFirstNode = true;
            for (int i = 0; i < nodes.Length; i++)
            {
                var node = Zone<PathNode>("Node" + i, pather.transform, nodes[i].at, new Vector3(2, 16, 2));
                node.PauseForSecs = nodes[i].pause;
            }

            var npc = Build.Add<SpriteRenderer>(name, pather.transform);
            npc.sprite = Build.Sprite("npc_" + name.ToLowerInvariant());
            npc.transform.localPosition = nodes[0].at;
            Actor(npc.gameObject, "Npc");
            npc.gameObject.AddComponent<BasicActor>();
            pather.PathingObject = npc.gameObject.AddComponent<PathingObject>();
            npc.gameObject.AddComponent<BoxCollider>().size = new Vector3(8, 16, 8);
            npc.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            Zone<StopPathingTrigger>("StopPathing", npc.transform, Vector3.zero, new Vector3(48, 16, 48));
            Zone<StartPathingTrigger>("StartPathing", npc.transform, Vector3.zero, new Vector3(48, 16, 48));
            return pather;
        }

        /// <summary>The scene initializer, made last so that the other objects start before it announces the map.</summary>
        public static SceneInitializerBehaviour Initializer(PlayerEntity player, Transform scenery, string location)
        {
            var init = Build.Add<SceneInitializerBehaviour>("SceneInitializer");
            init.Player = player.gameObject;
            init.Scenery = scenery.gameObject;
            init.LocalisedLocationName = location;
            init.ShowLocationTitle = true;
            return init;
        }
    }
}
