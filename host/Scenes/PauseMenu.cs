// The world shell's pause menu (GameMenuGuiManager), opened by the inventory key. Minimal for now: the
// manager on its canvas with the event system it selects with; the tabs come with the pause menu's issue.
using Code.Game.Gui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    internal static class PauseMenu
    {
        public static GameMenuGuiManager Create(Transform parent)
        {
            var menu = Build.Canvas("GameMenu", parent).gameObject.AddComponent<GameMenuGuiManager>();
            menu.EventSystem = parent.GetComponentInChildren<EventSystem>(true);
            return menu;
        }
    }
}
