// The world shell's debug panel ("DebugUI", DebugGuiManager), opened by 0 in a development build: the frame
// rate, danger and bonus meter, the main controls (battle and collision toggles, full bonus meter, and the
// buttons of the four lists; cancel on any of them hides the panel), and the cutscene, hardware, software and
// maps lists, each a ScrollRect over a viewport over the content its entries go in, with their four prefabs.
using Assets.Code.Game.Gui.Widgets;
using Code.Game.Gui;
using Code.Game.Gui.Widgets.Debug;
using Code.Game.ScriptableObjects.Scenes;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    internal static class DebugPanel
    {
        public static DebugGuiManager Create(Transform parent)
        {
            var debug = Build.Canvas("DebugUI", parent).gameObject.AddComponent<DebugGuiManager>();
            debug.DebugPanel = Build.Image("Panel", debug.transform, "debug_panel").gameObject;
            var t = debug.DebugPanel.transform;
            debug.FpsCounter = Labelled("Fps", t, "FPS");
            debug.DangerCounterText = Labelled("Danger", t, "Danger");
            debug.BonusMoveCounterText = Labelled("BonusMove", t, "Bonus meter");

            debug.MainControls = Build.Ui("MainControls", t);
            var c = debug.MainControls.transform;
            debug.BattleToggle = Toggle("BattleToggle", c, debug, nameof(DebugGuiManager.OnSubmitBattleToggle), "Random battles: on", "Random battles: off");
            debug.NoclipToggle = Toggle("NoclipToggle", c, debug, nameof(DebugGuiManager.OnSubmitNoclipToggle), "Collision: on", "Collision: off");
            Control("FullBonusMeter", c, "Full bonus meter", debug, nameof(DebugGuiManager.SetFullBonusMeter));
            debug.CutsceneMetaSelectable = Control("Cutscenes", c, "Cutscenes", debug, nameof(DebugGuiManager.ShowCutscenes));
            debug.HardwareSelectable = Control("Hardware", c, "Hardware", debug, nameof(DebugGuiManager.ShowHardware));
            debug.SoftwareSelectable = Control("Software", c, "Software", debug, nameof(DebugGuiManager.ShowSoftware));
            debug.MapsSelectable = Control("Maps", c, "Maps", debug, nameof(DebugGuiManager.ShowMaps));

            (debug.CutsceneMetaContainer, debug.CutsceneMetaContent) = List("CutsceneMeta", t);
            debug.CutsceneMetaPrefab = Prefab<CutsceneMetaGuiToggle>("CutsceneMetaGuiToggle");
            (debug.HardwareContainer, debug.HardwareContent) = List("Hardware", t);
            debug.HardwarePrefab = Prefab<HardwareGuiToggle>("HardwareGuiToggle");
            (debug.SoftwareContainer, debug.SoftwareContent) = List("Software", t);
            debug.SoftwarePrefab = Prefab<SoftwareGuiToggle>("SoftwareGuiToggle");
            (debug.MapsContainer, debug.MapsContent) = List("Maps", t);
            debug.MapsPrefab = Prefab<MapGuiToggle>("MapGuiToggle");
            debug.BuildSceneList = Build.Asset<BuildSceneList>("Data/BuildSceneList");
            return debug;
        }

        private static Text Labelled(string name, Transform parent, string label)
        {
            Build.Text(name + "Label", parent, label);
            return Build.Text(name, parent);
        }

        // A button of the main controls; cancel on it hides the panel.
        private static Button Control(string name, Transform parent, string label, DebugGuiManager debug, string method)
        {
            var b = Build.Button(name, parent, label, debug, method);
            Build.Trigger(b.gameObject, EventTriggerType.Cancel, debug, nameof(DebugGuiManager.Hide));
            return b;
        }

        // A toggle whose animator plays the selectable's transitions; its label shows the on or off text.
        private static GuiToggle Toggle(string name, Transform parent, DebugGuiManager debug, string method, string on, string off)
        {
            var b = Control(name, parent, off, debug, method);
            b.gameObject.AddComponent<Animator>().runtimeAnimatorController = Engine.Art<RuntimeAnimatorController>("DebugToggle");
            var toggle = b.gameObject.AddComponent<GuiToggle>();
            (toggle.EnabledText, toggle.DisabledText) = (on, off);
            return toggle;
        }

        // A list, hidden until opened: the container is the ScrollRect, three parents up from its entries.
        private static (GameObject container, GameObject content) List(string name, Transform parent)
        {
            var container = Build.Ui(name + "List", parent, false);
            container.AddComponent<ScrollRect>();
            return (container, Build.Ui("Content", Build.Ui("Viewport", container.transform).transform));
        }

        private static GameObject Prefab<T>(string name) where T : GuiToggle
        {
            Engine.RegisterPrefab(name, () =>
            {
                var entry = Build.Ui(name, null);
                entry.AddComponent<Selectable>();
                Build.Text("Text", entry.transform);
                entry.AddComponent<T>();
                return entry;
            });
            return Engine.GetPrefab(name);
        }
    }
}
