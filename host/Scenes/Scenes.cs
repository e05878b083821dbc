// The build list (read off the indices in the code), the maps (loaded by name) and the prefabs that assets
// and scenes name. Each builder makes in code what the scene file holds: the objects, their components and
// the values an inspector would hold.
using StandIn;

namespace Host
{
    internal static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene(0, "Boot", BootScene.Create);
            Engine.RegisterScene(1, "World", WorldShell.Create);
            Engine.RegisterScene(2, "Battle", BattleScene.Create);
            Engine.RegisterScene(3, "MainMenu", MenuScene.Create);
            Engine.RegisterScene(4, "docks", Docks.Create);
            Engine.RegisterScene(5, "alley", Alley.Create);
            Engine.RegisterScene(6, "test_all_enemies", TestAllEnemies.Create);
            Engine.RegisterScene(7, "plaza", Plaza.Create);

            UnityEngine.LayerMask.Define(8, "Floor"); // the project's layers, as its tag and layer settings name them
            UnityEngine.LayerMask.Define(9, "Noclip");

            EnemyPrefabs.Register();
            BattlePrefabs.Register();
        }
    }
}
