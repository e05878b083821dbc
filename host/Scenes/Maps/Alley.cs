// The map "alley", the rainy one: the gate back to the docks, whose arrival light and sound are those of
// the zones around it (AmbientLightLerper, AmbientSFXLerper), rain on the camera, and wind gusts
// (ApplyPhysicsForce) that push the player south now and then.
using Code.Game.Behaviours.Environment;
using Code.Game.World.Environment;
using StandIn;
using UnityEngine;

namespace Host
{
    internal static class Alley
    {
        public static void Create()
        {
            var rainTiles = Engine.Art<Material>("RainTiles");
            var scenery = MapKit.Roots("tiles_alley", rainTiles, new Color(0.3f, 0.3f, 0.45f));
            AlleyTiles.Create(GameObject.Find("Tilemap").transform);
            var gate = MapKit.Portal("AlleyGate", scenery, new Vector3(-192, 0, 0), "docks", "DocksGate", new Vector3(48, 0, 0));
            gate.StartingLight = MapKit.Zone<AmbientLightLerper>("GateLight", scenery, new Vector3(-144, 0, 48), new Vector3(64, 16, 96));
            (gate.StartingLight.FromColor, gate.StartingLight.FromIntensity) = (new Color(0.2f, 0.2f, 0.4f), 0.6f);
            (gate.StartingLight.ToColor, gate.StartingLight.ToIntensity) = (new Color(0.3f, 0.3f, 0.45f), 1f);
            gate.StartingEnvironmentalSFX = MapKit.Zone<AmbientSFXLerper>("GateSound", scenery, new Vector3(-144, 0, 48), new Vector3(64, 16, 96));
            MapKit.Portal("AlleyPlaza", scenery, new Vector3(192, 0, 0), "plaza", "PlazaGate", new Vector3(-48, 0, 0));

            var player = MapKit.Player(Vector3.zero);
            var gusts = Build.Add<ApplyPhysicsForce>("WindGusts", scenery);
            (gusts.Rigidbody, gusts.Force, gusts.Interval, gusts.AutoApply) = (player.GetComponent<Rigidbody>(), new Vector3(0, 0, -150), 4, true);

            var rig = MapKit.CameraRig(player, true);
            var init = MapKit.Initializer(player, scenery, "Alley");
            (init.IsRaining, init.CameraContainer, init.RainTileMaterial, init.RainTileBrightness) = (true, rig.gameObject, rainTiles, 0.8f);
            init.FootstepMaterial = Engine.Art<Material>("Footsteps");
            init.PlayerBrightness = 0.7f;
        }
    }
}
