// The map "docks", the initial map: the gate to the alley (with an automatic door), an encounter zone of
// drones and thugs, a slow zone and a dock worker walking a loop with a pause at one corner.
using System.Collections.Generic;
using Code.Game.Battle.Cutscene;
using Code.Game.Behaviours;
using Code.Game.ScriptableObjects.Battle;
using Code.Game.World.Environment;
using UnityEngine;

namespace Host
{
    internal static class Docks
    {
        public static void Create()
        {
            var scenery = MapKit.Roots("tiles_docks", null, new Color(0.55f, 0.6f, 0.7f));
            var gate = MapKit.Portal("DocksGate", scenery, new Vector3(192, 0, 0), "alley", "AlleyGate", new Vector3(-48, 0, 0));
            gate.AutomaticDoorBehaviour = MapKit.Door("DocksDoor", scenery, new Vector3(208, 0, 0));

            var encounters = MapKit.Zone<RandomBattleBehaviour>("Encounters", scenery, new Vector3(0, 0, 224), new Vector3(320, 16, 192));
            encounters.EnemyNames = new List<EnemyNames> { Build.Asset<EnemyNames>("Data/Encounters/DocksDrone"), Build.Asset<EnemyNames>("Data/Encounters/DocksThugs") };
            encounters.BattleBackdropSet = Resources.Load<BattleBackdropSet>("Data/Backdrops/Docks");
            MapKit.Zone<SlowPlayer>("Puddles", scenery, new Vector3(-192, 0, 0), new Vector3(96, 16, 64));
            ShopKeeper.Create(scenery, new Vector3(0, 0, -128), "Data/Shops/Docks", "DocksShop");

            var player = MapKit.Player(Vector3.zero);
            MapKit.CameraRig(player, false);
            MapKit.Npc("Worker", new Vector3(-288, 0, 160), 32, (Vector3.zero, 0), (new Vector3(64, 0, 0), 1), (new Vector3(64, 0, 64), 0), (new Vector3(0, 0, 64), 0));
            MapKit.Initializer(player, scenery, "Docks");
        }
    }
}
