// The world shell's debug panel ("DebugUI", DebugGuiManager), opened by 0 in a development build. Minimal for
// now: the manager on its canvas, which WorldController hides at start; its controls come with the debug
// panel's issue.
using Code.Game.Gui;
using UnityEngine;

namespace Host
{
    internal static class DebugPanel
    {
        public static DebugGuiManager Create(Transform parent) =>
            Build.Canvas("DebugUI", parent).gameObject.AddComponent<DebugGuiManager>();
    }
}
