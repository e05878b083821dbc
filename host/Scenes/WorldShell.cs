// Scene 1, the world shell: a root named "WorldController" that outlives the maps (WorldController keeps it
// with DontDestroyOnLoad). It holds the world's controllers, the event system, the HUD (WorldHud.cs), the
// pause menu, shop and debug panel (PauseMenu.cs, ShopUi.cs, DebugPanel.cs) and the fade overlay on top.
using Code.Game;
using Code.Game.CameraUtils;
using Code.Game.Input;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    internal static class WorldShell
    {
        public static void Create()
        {
            var root = Build.Go("WorldController").transform;
            var world = root.gameObject.AddComponent<WorldController>();
            world.CutsceneController = Build.Add<CutsceneController>("CutsceneController", root);
            world.RenderStuff = Build.Go("RenderStuff", root);

            world.EventSystem = Build.Add<EventSystem>("EventSystem", root);
            world.EventSystem.gameObject.AddComponent<InControlInputModule>();
            world.EventSystem.gameObject.AddComponent<InputModuleActionAdapter>();

            world.WorldGuiManager = WorldHud.Create(root, world);
            world.WorldUI = world.WorldGuiManager.Canvas.gameObject;
            world.EventSystem.transform.SetParent(world.WorldUI.transform, false); // off with WorldUI during a battle, whose scene has its own
            world.GameMenuGuiManager = PauseMenu.Create(root);
            world.ItemShopGuiManager = ShopUi.Create(root);
            world.DebugGuiManager = DebugPanel.Create(root);
            world.DebugUI = world.DebugGuiManager.gameObject;

            // The maps open on black; WorldController fades to clear when one is ready.
            world.CameraFade = Build.Add<CameraFade>("CameraFade", Build.Canvas("FadeCanvas", root).transform);
            world.CameraFade.OverlayImage = Build.Image("Overlay", world.CameraFade.transform, null, Color.black);
            world.CameraFade.CurrentColor = Color.black;
        }
    }
}
