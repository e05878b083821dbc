/*
 * Base for a game-menu tab page. The enable, disable and cancel hooks only log a warning until a
 * subclass overrides them. Switching to either neighbouring tab is allowed by default, and
 * UpdateInput does nothing.
 */
using Code.Utils;
using UnityEngine;

namespace Code.Game.Gui.Widgets.Tabs
{
    public class TabContent : JMMonoBehaviour, ITabContent
    {
        public GameMenuGuiManager GameMenuGuiManager;

        public virtual void OnTabEnable()
        {
            UnityEngine.Debug.LogWarning("OnTabEnable not implemented");
        }

        public virtual void OnTabDisable()
        {
            UnityEngine.Debug.LogWarning("OnTabDisable not implemented");
        }

        public virtual void OnCancelPressed()
        {
            UnityEngine.Debug.LogWarning("OnCancelPressed not implemented");
        }

        /// <summary>
        /// A subclass returns false here to stop the menu moving to the next tab;
        /// CanSelectPreviousTab does the same for the previous one.
        /// </summary>
        public virtual bool CanSelectNextTab()
        {
            return true;
        }

        public virtual bool CanSelectPreviousTab()
        {
            return true;
        }

        public virtual void UpdateInput()
        {

        }
    }
}
