/*
 * Options tab of the game menu. It only switches the menu state, toggles its own visibility and
 * always allows tab changes.
 */
using Code.Game.Gui.Widgets.GameMenu;
using Code.Game.Gui.Widgets.Tabs;
using Code.Utils;
using InControl;
using UnityEngine;

namespace Code.Game.Gui.Widgets.GameMenu {
    public class OptionsTabContent : JMMonoBehaviour, ITabContent {
        public GameMenuGuiManager GameMenuGuiManager;

        #region ITabContent

        public void OnTabEnable() {
            GameMenuGuiManager.GameMenuState = GameMenuState.OptionsTab;
            gameObject.SetActive(true);
        }

        public void OnTabDisable() {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Cancel here closes the whole game menu.
        /// </summary>
        public void OnCancelPressed() {
            GameMenuGuiManager.Hide();
        }

        public bool CanSelectNextTab() {
            return true;
        }

        public bool CanSelectPreviousTab() {
            return true;
        }

        /// <summary>
        /// This tab polls no input.
        /// </summary>
        public void UpdateInput() {}

        #endregion
    }
}
