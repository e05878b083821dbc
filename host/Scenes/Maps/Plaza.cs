// The map "plaza", east of the alley: the gate back to the alley (open once the arrival has played), the fixer by his back-room door, a chest,
// a fountain under a street lamp, a drone that fights, a taxi to the docks, and the last train, whose way a
// guard holds until the fixer has been seen; their cutscenes are in PlazaCutscenes.cs. The lamp pulses, its glow
// drawn over everything (OverlayBehaviour), and a neon sign flickers.
using System.Collections.Generic;
using System.Linq;
using Code.Game.Behaviours;
using Code.Game.Cutscene;
using Code.Game.Entities;
using Code.Game.World.Environment;
using StandIn;
using UnityEngine;

namespace Host
{
    internal static class Plaza
    {
        public static void Create()
        {
            var scenery = MapKit.Roots("tiles_plaza", null, new Color(0.5f, 0.5f, 0.6f));
            MapKit.Portal("PlazaGate", scenery, new Vector3(-192, 0, 0), "alley", "AlleyPlaza", new Vector3(48, 0, 0))
                .RequiredCutscenes.Add(Resources.Load<CutsceneMeta>("Data/CutsceneMeta/New/PlazaArrival"));
            var player = MapKit.Player(Vector3.zero);
            MapKit.CameraRig(player, false);

            var map = new PlazaCutscenes.Map
            {
                Scenery = scenery,
                Player = player,
                Fixer = Actor("Fixer", scenery, new Vector3(-144, 0, 64), ("Wave", 0.5f)),
                Guard = Actor("Guard", scenery, new Vector3(144, 0, 48)),
                Drone = Actor("Drone", scenery, new Vector3(32, 0, -64)),
                Door = MapKit.Door("FixerDoor", scenery, new Vector3(-176, 0, 96), AutomaticDoorState.Closed),
                Lamp = Build.Add<Light>("Lamp", scenery),
                Fountain = Build.Add<ParticleSystem>("Fountain", scenery),
            };
            map.Lamp.transform.localPosition = new Vector3(-32, 0, 96);
            var pulse = map.Lamp.gameObject.AddComponent<LightPulse>();
            (pulse.MinIntensity, pulse.MaxIntensity, pulse.MinTimeSeconds, pulse.MaxTimeSeconds, pulse.Materials) = (0.6f, 1.2f, 0.5f, 1.5f, new List<Material>());
            var glow = Build.Add<SpriteRenderer>("LampGlow", map.Lamp.transform);
            glow.sprite = Build.Sprite("lamp_glow");
            glow.gameObject.AddComponent<OverlayBehaviour>().Renderer = glow;
            Neon(scenery);
            map.Fountain.transform.localPosition = new Vector3(-32, 0, 64);
            Engine.RegisterPrefab("Pigeon", () =>
            {
                var pigeon = Build.Add<SpriteRenderer>("Pigeon");
                pigeon.sprite = Build.Sprite("pigeon");
                return pigeon.gameObject;
            });
            PlazaCutscenes.Create(map);

            MapKit.Initializer(player, scenery, "Plaza");
        }

        /// <summary>A neon sign whose light and sprites flicker.</summary>
        private static void Neon(Transform scenery)
        {
            var flicker = Build.Add<LightFlicker>("Neon", scenery);
            flicker.transform.localPosition = new Vector3(96, 0, 112);
            (flicker.light, flicker.Lights) = (Build.Add<Light>("NeonLight", flicker.transform), new List<Light>());
            (flicker.TimeMin, flicker.TimeMax, flicker.OffTimeMin, flicker.OffTimeMax, flicker.FlickerAmount) = (1, 3, 0.2f, 0.5f, 6);
            flicker.OnSprite = Build.Add<SpriteRenderer>("NeonOn", flicker.transform).gameObject;
            flicker.OnSprite.GetComponent<SpriteRenderer>().sprite = Build.Sprite("neon_on");
            flicker.OffSprite = Build.Add<SpriteRenderer>("NeonOff", flicker.transform).gameObject;
            flicker.OffSprite.GetComponent<SpriteRenderer>().sprite = Build.Sprite("neon_off");
        }

        /// <summary>A standing actor whose Animator has the idle and talk states by facing (as triggers too), and more.</summary>
        private static BasicActor Actor(string name, Transform scenery, Vector3 position, params (string state, float length)[] more)
        {
            var sprite = Build.Add<SpriteRenderer>(name, scenery);
            sprite.sprite = Build.Sprite("npc_" + name.ToLowerInvariant());
            sprite.transform.localPosition = position;
            var states = new[] { "Idle", "Talk" }.SelectMany(s => new[] { "DownLeft", "DownRight", "UpLeft", "UpRight" }.Select(f => (s + f, 0f))).Concat(more);
            var controller = Engine.Art<RuntimeAnimatorController>(name);
            if (controller.States.Count == 0)
            {
                controller.States.AddRange(states.Select(s => new RuntimeAnimatorController.State { name = s.Item1, length = s.Item2 }));
                controller.Parameters.AddRange(controller.States.Select(s => new AnimatorControllerParameter { name = s.name, type = AnimatorControllerParameterType.Trigger }));
            }
            sprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = controller;
            return sprite.gameObject.AddComponent<BasicActor>();
        }
    }
}
