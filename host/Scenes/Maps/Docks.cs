// The map "docks", the initial map: the gate to the alley (with an automatic door), an encounter zone of
// drones and thugs, a slow zone, a dock worker walking a loop with a pause at one corner, the tilemap's
// meshes as PyxelEdit's import leaves them, buoys bobbing out of step and a hologram advert that melts away
// soon after the player arrives.
using System.Collections.Generic;
using Code.Game.Battle.Cutscene;
using Code.Game.Behaviours;
using Code.Game.Behaviours.SpriteFX;
using Code.Game.Behaviours.Sprites;
using Code.Game.ScriptableObjects.Battle;
using Code.Game.World;
using Code.Game.World.Environment;
using StandIn;
using UnityEngine;

namespace Host
{
    internal static class Docks
    {
        public static void Create()
        {
            var scenery = MapKit.Roots("tiles_docks", null, new Color(0.55f, 0.6f, 0.7f));
            var tiles = GameObject.Find("Tilemap").AddComponent<PyxelEditImport>();
            tiles.TileMapTexture = Engine.Art<Texture2D>("docks_tileset");
            Build.Add<MeshRenderer>("Floor", tiles.transform);
            Build.Add<MeshRenderer>("Walls", tiles.transform);
            Buoy(scenery, new Vector3(-96, 0, -160)).AddComponent<SetAnimationStartingFrame>().NormalisedTime = 0.5f;
            Buoy(scenery, new Vector3(-64, 0, -176)).AddComponent<RandomizeAnimationStart>();
            Hologram(scenery);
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

        /// <summary>A hologram advert whose Animator calls DoomMelt.StartEffect 3 s into its state.</summary>
        private static void Hologram(Transform scenery)
        {
            var sprite = Build.Add<SpriteRenderer>("Hologram", scenery);
            sprite.sprite = Build.Sprite("hologram_advert");
            sprite.sharedMaterial = Engine.Art<Material>("DoomMelt");
            sprite.transform.localPosition = new Vector3(64, 0, 128);
            var controller = Engine.Art<RuntimeAnimatorController>("Hologram");
            if (controller.States.Count == 0) controller.States.Add(new RuntimeAnimatorController.State { name = "Shown", length = 4, events = { (3f, nameof(DoomMelt.StartEffect), 0f) } });
            sprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = controller;
            sprite.gameObject.AddComponent<DoomMelt>().Duration = 1.5f;
        }

        /// <summary>A buoy whose Animator bobs it in a loop of two seconds.</summary>
        private static GameObject Buoy(Transform scenery, Vector3 position)
        {
            var buoy = Build.Add<SpriteRenderer>("Buoy", scenery);
            buoy.sprite = Build.Sprite("buoy");
            buoy.transform.localPosition = position;
            buoy.gameObject.AddComponent<Animator>().runtimeAnimatorController = MapKit.Controller("Buoy", new[] { ("Bob", 2f) });
            return buoy.gameObject;
        }
    }
}
