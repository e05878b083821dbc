/*
 * Drives the player tab of the game menu. It shows base stats, play time and location, and it
 * offers an exit confirmation and a controls panel. OnTabEnable resets both sub-panels and
 * refreshes the displayed data. playerTabStatus records which sub-panel is open. UpdateInput reads
 * that status to decide what Cancel does, and the Show and Hide methods switch the status, the
 * panel and the focused item together.
 */
using Code.Events;
using Code.Events.EventTypes.Gui;
using Code.Game.Session;
using Code.Game.Gui.Widgets.Tabs;
using Code.Game.ScriptableObjects.Localisation;
using Code.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu {
    public class PlayerTabContent : TabContent {
        public MenuPlayerPanel MenuPlayerPanel;
        
        public Text StrText;
        public Text VitText;
        public Text SprText;
        public Text DexText;
        public Text MagText;
        public Text LckText;
        
        public GameObject ExitMenu;
        public Selectable ExitMenuYesSelectable;
        public Selectable ExitMenuNoSelectable;
        
        public GameObject ControlsMenu;
        
        public Selectable ExitMenuItem;
        public Selectable ControlsMenuItem;

        public Selectable ObjectivesMenuItem;
        public Selectable JackMovesMenuItem;

        public Text TimerText;
        public Text LocationText;
        
        public HelpTextContainer HelpTextContainer;
        
        /// <summary>
        /// This status holds None, ExitMenu or ControlsMenu, and it is changed only by OnTabEnable
        /// and the Show and Hide methods.
        /// </summary>
        private PlayerTabStatus playerTabStatus;
        public override void OnTabEnable() {
            HelpTextContainer.SetAllBlank();

            GameMenuGuiManager.GameMenuState = GameMenuState.PlayerTab;

            ExitMenu.SetActive(false);
            ControlsMenu.SetActive(false);
            playerTabStatus = PlayerTabStatus.None;

            // The objectives entry is disabled when the player has no objectives. The Jack moves
            // entry is hidden entirely when the player has no BonusSoftware.
            ObjectivesMenuItem.interactable = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Objectives.Count > 0;

            bool playerKnowsJackUnlockables =SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.BonusSoftware.Count > 0;
            JackMovesMenuItem.gameObject.SetActive(playerKnowsJackUnlockables);
            MenuPlayerPanel.UpdatePlayerStats(SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet);
            updateStats();
            
            // A null or empty location shows "~".
            if (!string.IsNullOrEmpty(SingletonMonoBehaviour<SessionManager>.Instance.CurrentLocation)) {
                LocationText.text = SingletonMonoBehaviour<SessionManager>.Instance.CurrentLocation;    
            } else {
                LocationText.text = "~";
            }

            gameObject.SetActive(true);
        }

        public override void OnTabDisable() {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Cancel is not handled here. UpdateInput polls the Cancel action instead, so it can
        /// depend on which sub-panel is open.
        /// </summary>
        public override void OnCancelPressed() {
            // Do nothing
            return;
        }

        public override bool CanSelectNextTab() {
            return true;
        }

        public override bool CanSelectPreviousTab() {
            return true;
        }

        public override void UpdateInput() {
            var playTimer = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayTimer;

            // Hours come from TotalHours cast to int, so they keep counting past a day. For
            // example, 26 hours, 5 minutes and 3 seconds is shown as "26:05:03".
            TimerText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)playTimer.ElapsedTime.TotalHours, playTimer.ElapsedTime.Minutes, playTimer.ElapsedTime.Seconds);
            
            switch (playerTabStatus) {
                case PlayerTabStatus.None:
                    if (SingletonMonoBehaviour<InputController>.Instance != null && SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Cancel.WasPressed) {
                        GameMenuGuiManager.Hide();
                    }
                    break;
                case PlayerTabStatus.ControlsMenu:
                    if (SingletonMonoBehaviour<InputController>.Instance != null && SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Cancel.WasPressed) {
                        HideControlsMenu();
                    }
                    break;
                // While the exit confirmation is open, Cancel does nothing. The panel closes only
                // through OnSelectExitMenuNo.
                case PlayerTabStatus.ExitMenu:
                    break;
            }
        }

        /// <summary>
        /// Closing a sub-panel puts focus back on the menu item that opened it.
        /// </summary>
        public void HideExitMenu() {
            playerTabStatus = PlayerTabStatus.None;
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.MenuClose);

            ExitMenu.SetActive(false);
            EventSystem.current.SetSelectedGameObject(ExitMenuItem.gameObject);
        }

        public void ShowExitMenu() {
            playerTabStatus = PlayerTabStatus.ExitMenu;
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.MenuOpen);

            ExitMenu.SetActive(true);
            // Focus defaults to No. It is selected and highlighted now and selected again one
            // frame later through WaitOneFrameToSelect.
            ExitMenuNoSelectable.Select();
            ExitMenuNoSelectable.animator.SetTrigger("Highlighted");

            StartCoroutine(WaitOneFrameToSelect(ExitMenuNoSelectable));
        }

        /// <summary>
        /// The game is quick-saved before EndDemo is called.
        /// </summary>
        public void OnSelectExitMenuYes() {
            SingletonMonoBehaviour<SessionManager>.Instance.QuickSave();
            SingletonMonoBehaviour<WorldController>.Instance.EndDemo();
        }

        public void OnSelectExitMenuNo() {
            HideExitMenu();
        }

        public void HideControlsMenu() {
            playerTabStatus = PlayerTabStatus.None;
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.MenuClose);

            ControlsMenu.SetActive(false);
            EventSystem.current.SetSelectedGameObject(ControlsMenuItem.gameObject);
        }

        public void ShowControlsMenu() {
            playerTabStatus = PlayerTabStatus.ControlsMenu;
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.MenuOpen);

            ControlsMenu.SetActive(true);
            // Clearing the selection leaves no menu item focused while the controls panel is open.
            // HideControlsMenu restores focus.
            EventSystem.current.SetSelectedGameObject(null);
        }

        private void updateStats() {
            StrText.text = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.BaseStats.Strength.ToString();
            VitText.text = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.BaseStats.Vitality.ToString();
            SprText.text = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.BaseStats.Spirit.ToString();
            DexText.text = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.BaseStats.Dexterity.ToString();
            MagText.text = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.BaseStats.Magic.ToString();
            LckText.text = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.BaseStats.Luck.ToString();
        }
    }
}
