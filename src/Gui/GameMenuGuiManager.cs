/*
 * Controls the pause menu. Show mutes the world UI and sound, shows the player tab and focuses a
 * menu option. Selecting an option button swaps in its tab content, and HideOptionContent returns
 * to the player tab and the saved option. UpdateInput forwards input to whichever tab is current,
 * and Hide puts the world back into Gameplay.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Game.Gui.Widgets.GameMenu;
using Code.Game.Gui.Widgets.Tabs;
using Code.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui {
	public class GameMenuGuiManager : JMMonoBehaviour {

		public EventSystem EventSystem;

		public TabContainer TabContiainer;
		
		public GameMenuState GameMenuState;

		public GameObject MenuOptions;

		public List<GameObject> ContentItems = new List<GameObject>();

		public TabContent PlayerContent;

		/// <summary>
		/// The tab that receives UpdateInput; PlayerContent whenever no option tab is open.
		/// </summary>
		private ITabContent currentContent;

		/// <summary>
		/// The option the player last entered, so focus goes back to it after leaving its tab;
		/// cleared in Hide.
		/// </summary>
		private Selectable currentSelectable;

		public void UpdateInput() {
			if (currentContent != null) {
				currentContent.UpdateInput();
			}
		}

		public void Show() {
			foreach (var content in ContentItems) {
				content.SetActive(false);
			}
			AudioController.Instance.PlayGuiSfx(GuiSFX.MenuOpen);
			AudioController.Instance.FadeOutEnvironmentalFX(0.3f, -20f);
			WorldController.Instance.WorldGuiManager.HideAllPlayerUI();
			WorldController.Instance.WorldGuiManager.HidePortalUI();
			WorldController.Instance.WorldGuiManager.WorldInputHelper.Hide();
			gameObject.SetActive(true);
			
			// The player tab is enabled before focus is set, and the other content items were
			// deactivated above.
			PlayerContent.OnTabEnable();
			currentContent = PlayerContent;
			
			SelectActiveMenuItem();
		}

		public void Hide() {
			currentSelectable = null;
			AudioController.Instance.PlayGuiSfx(GuiSFX.MenuClose);
			AudioController.Instance.FadeInEnvironmentalFX();
			
			WorldController.Instance.WorldState = WorldState.Gameplay;
			WorldController.Instance.WorldGuiManager.ShowPlayerUI();
			WorldController.Instance.WorldGuiManager.ShowPortalUI();
			WorldController.Instance.WorldGuiManager.WorldInputHelper.Show();
			
			gameObject.SetActive(false);
		}

		/// <summary>
		/// The selected object is remembered even when it has no GameMenuOptionButton; only option
		/// buttons change the visible tab.
		/// </summary>
		public void ShowOptionContent(BaseEventData baseEventData) {
			currentSelectable = baseEventData.selectedObject.GetComponent<Selectable>();
			var gameMenuContentButton = baseEventData.selectedObject.GetComponent<GameMenuOptionButton>();

			if (gameMenuContentButton != null) {
				currentContent = gameMenuContentButton.Content.GetComponent<ITabContent>();
				PlayerContent.OnTabDisable();
				currentContent.OnTabEnable();
			}
		}
		
		/// <summary>
		/// Assumes currentContent is set, which Show guarantees.
		/// </summary>
		public void HideOptionContent() {
			currentContent.OnTabDisable();
			PlayerContent.OnTabEnable();
			currentContent = PlayerContent;
			
			SelectActiveMenuItem();
		}

		/// <summary>
		/// Falls back to the first interactable option when no option was remembered, as after
		/// Hide.
		/// </summary>
		private void SelectActiveMenuItem() {
			Selectable selectableToFocus = null;
			if (currentSelectable != null) {
				selectableToFocus = currentSelectable;
			}
			else {
				selectableToFocus = MenuOptions.GetComponentsInChildren<Selectable>().FirstOrDefault(e => e.interactable);
			}
			
			// Clearing the selection first means the later select is a real change even when the
			// same object is focused again.
			EventSystem.SetSelectedGameObject(null);
			StartCoroutine(WaitOneFrameToSelect(selectableToFocus));
		}
	}
}
