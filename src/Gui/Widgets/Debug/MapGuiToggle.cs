/*
 * Debug list entry for one map of the build list, ticked when it is the map being played.
 * Submitting closes the debug panel and warps the player to that map's default position. Cancel
 * closes the list; selecting scrolls the list to keep the entry in view.
 */
using Assets.Code.Game.Gui.Widgets;
using Code.Events.EventTypes.World;
using Code.Game.ScriptableObjects.Scenes;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.Debug
{
    public class MapGuiToggle : GuiToggle, ISelectHandler, ISubmitHandler, ICancelHandler
    {
        public string MapTitle;
        public BuildScene BuildScene;
        private DebugGuiManager debugGuiManager;

        public override void SetToggle(bool state)
        {
            ToggleState = state;
            text.text = state ? $"[x] {MapTitle}" : $"[ ] {MapTitle}";
        }

        public void SetMap(DebugGuiManager debugGuiManager, BuildScene buildScene, string title)
        {
            this.debugGuiManager = debugGuiManager;
            BuildScene = buildScene;
            MapTitle = title;

            SetToggle(SceneManager.GetActiveScene().name == buildScene.Name);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            SetToggle(true);

            // Hide first: it puts back the world state from before the panel opened, which the
            // warp then replaces with its fade.
            debugGuiManager.Hide();
            Raise(new WarpToMapEvent(BuildScene.Name));
        }

        public void OnCancel(BaseEventData eventData)
        {
            debugGuiManager.HideMaps();
        }

        public void OnSelect(BaseEventData eventData)
        {
            // Used to proper scroll the list
            const int offsetBefore = 10;
            const int offsetAfter = 15;

            int siblingCount = transform.parent.transform.childCount;
            int siblingIndex = transform.GetSiblingIndex();

            ScrollRect sr = transform.parent.parent.parent.GetComponent<ScrollRect>();

            if (siblingIndex == siblingCount - 1 || siblingIndex > siblingCount - offsetAfter + offsetBefore)
            {
                sr.verticalNormalizedPosition = 0;
            }
            else if (siblingIndex > offsetBefore)
            {
                sr.verticalNormalizedPosition = 1 - 1f / (siblingCount - offsetAfter) * (siblingIndex - offsetBefore);
            }
            else
            {
                sr.verticalNormalizedPosition = 1;
            }
        }
    }
}
