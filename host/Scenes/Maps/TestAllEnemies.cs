// The map "test_all_enemies", where a development build warps with 9: one encounter zone a group of enemies
// (drones to the left, thugs to the right, and the arcology boss, with its battle cutscene, where the player
// arrives), for trying every battle.
using System.Collections.Generic;
using Code.Game.Battle.Cutscene;
using Code.Game.Behaviours;
using Code.Game.ScriptableObjects.Battle;
using UnityEngine;

namespace Host
{
    internal static class TestAllEnemies
    {
        public static void Create()
        {
            var scenery = MapKit.Roots("tiles_test", null, Color.white);
            Zone("Drones", scenery, -200, "DocksDrone", "Docks");
            Zone("Thugs", scenery, 200, "DocksThugs", "Alley");
            Zone("Boss", scenery, 0, "Boss", "Arcology").BattleCutsceneData = Build.Asset<BattleCutsceneData>("Data/BattleCutscenes/Boss");
            var player = MapKit.Player(Vector3.zero);
            MapKit.CameraRig(player, false);
            MapKit.Initializer(player, scenery, "TestAllEnemies");
        }

        private static RandomBattleBehaviour Zone(string name, Transform scenery, float x, string enemies, string backdrop)
        {
            var zone = MapKit.Zone<RandomBattleBehaviour>(name, scenery, new Vector3(x, 0, 0), new Vector3(x == 0 ? 160 : 200, 16, 160));
            zone.EnemyNames = new List<EnemyNames> { Build.Asset<EnemyNames>("Data/Encounters/" + enemies) };
            zone.BattleBackdropSet = Build.Asset<BattleBackdropSet>("Data/Backdrops/" + backdrop);
            return zone;
        }
    }
}
