/*
 * Shows the results screen after a won battle, tallying experience, money and skill experience
 * from the defeated enemies and handing the figures to the player panel and one panel per levelled
 * skill. OnBattleWin fills the reward fields and the UsedSoftware list and sets the state to
 * LevelUp. Update then walks a small state machine: wait for the level-up animation or a skip
 * press, apply the experience to the real character and software data once, show the continue
 * prompt, and on confirm fade to black and raise BattleEndEvent. The panels only display values;
 * character and software data change only in the ApplyLevelUp step.
 */
using System.Collections.Generic;
using Code.Events;
using Code.Events.EventTypes.Battle;
using Code.Game.Battle.Rewards;
using Code.Game.Character;
using Code.Game.Character.Equipment.Software;
using Code.Game.Gui.Widgets;
using Code.Game.Session;
using Code.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui {
	/// <summary>
	/// Update polls ResultsState each frame; the Finished state has no case, so once it is reached
	/// Update does nothing more.
	/// </summary>
	public class BattleResultsManager : JMMonoBehaviour {
		public GameObject ResultsCanvas;
		public GenericXPPanel PlayerPanel;
		public GameObject SoftwarePanel;
		public GameObject SoftwareComponentPanel;

		public GameObject ContinueImage;
		public GameObject ContinueText;
		public GameObject SkipText;

		public Image FadeOverlay;

		public GameObject LoadingIcon;
		public GameObject SoftwareXPPanelPrefab;

		/// <summary>
		/// Software that earns experience this battle: filled by getUniqueUsedSoftware, one entry
		/// per JmGuid, and read again in ApplyLevelUp.
		/// </summary>
		public List<BaseSoftware> UsedSoftware = new List<BaseSoftware>();
		public List<SoftwareXPPanel> newSoftwareXPPanels = new List<SoftwareXPPanel>();

		private PlayerCharacter playerCharacter;
		private int xpRewarded = 0;
		private int softwareXPRewarded = 0;		
		private int moneyRewarded = 0;

		private BattleResultsGuiState ResultsState;

		public void Start () {
			AddListener<BattleWinEvent>(OnBattleWin);
			ResultsCanvas.SetActive(false);
			ContinueText.SetActive(false);
			FadeOverlay.color = Color.clear;
			LoadingIcon.SetActive(false);
		}

	    public void Update() {
			switch (ResultsState) {
				case BattleResultsGuiState.LevelUp:
					// Pressing Action skips the animation by forcing the player panel and every
					// software panel to their final level-up state.
					if (InputController.Instance.PlayerActions.Action.WasPressed) {
						PlayerPanel.CompleteLevelUp();
						foreach (var softwareXPPanel in newSoftwareXPPanels) {
							softwareXPPanel.CompleteLevelUp();
						}
						AudioController.Instance.PlayGuiSfx(GuiSFX.Confirm);
						ResultsState = BattleResultsGuiState.ApplyLevelUp;
					}

					// Only the player panel is checked, so the software panels may still be
					// animating when the state advances.
					if (PlayerPanel.HasFinishedLevellingUp()) {
						ResultsState = BattleResultsGuiState.ApplyLevelUp;
					}
					break;

				// This case runs for a single frame because it moves straight to
				// FinishedLevellingUp, so the experience is applied exactly once.
				case BattleResultsGuiState.ApplyLevelUp:
					Leveller.ApplyXPToPlayer(playerCharacter, xpRewarded);
					playerCharacter.Money += moneyRewarded;

					// The max-level check is repeated here because a software's level is read at
					// apply time, not when the list was built.
					foreach (var software in UsedSoftware) {
						if (!software.IsMaxLevel()) {
							Leveller.ApplyXPToSoftware(software, softwareXPRewarded);
						}
					}

					ResultsState = BattleResultsGuiState.FinishedLevellingUp;
					break;

				// The prompt objects are re-enabled every frame while waiting; they are turned off
				// again in the same frame the confirm press is read.
				case BattleResultsGuiState.FinishedLevellingUp:
					ContinueImage.SetActive(true);
					ContinueText.SetActive(true);
					SkipText.SetActive(false);
					if (InputController.Instance.PlayerActions.Action.WasPressed) {
						ResultsState = BattleResultsGuiState.Finished;
						AudioController.Instance.PlayGuiSfx(GuiSFX.Confirm);
						ContinueImage.SetActive(false);
						ContinueText.SetActive(false);

						// BattleEndEvent is raised only after the 0.5 second fade to black
						// finishes, so the screen is covered before the battle is torn down.
						FadeOverlay.DOColor(Color.black, 0.5f).OnComplete(delegate {
							WorldGuiManager.Instance.ShowLoadingIcon();
							LoadingIcon.SetActive(true);
							Raise(new BattleEndEvent(true));
						});
					}
					break;
			}
	    }

		public void OnBattleWin(BattleWinEvent battleWinEvent) {
			ResultsCanvas.SetActive(true);
			
			// All three rewards are derived from the same BattleController enemy list, read before
			// any panel is set up.
			xpRewarded = Leveller.GetXPRewardFromEnemies(BattleController.Instance.EnemyActors);
			softwareXPRewarded = Leveller.GetSoftwareXPRewardFromEnemies(BattleController.Instance.EnemyActors);
			moneyRewarded = Leveller.GetMoneyRewardFromEnemies(BattleController.Instance.EnemyActors);
			getUniqueUsedSoftware();

			Debug.Log("XP rewarded: " + xpRewarded);
			Debug.Log("Software xp rewarded: " + softwareXPRewarded);
			Debug.Log("Money: " + moneyRewarded);

			// The panel receives the current experience and money plus the rewards separately, so
			// it can animate from the old values to the new ones.
			playerCharacter = SessionManager.Instance.SessionData.PlayerCharacterSheet;
			PlayerPanel.InitializePanel(
				playerCharacter.NameLong,
				playerCharacter.BaseStats.Experience,
				xpRewarded,
				playerCharacter.Money,
				moneyRewarded,
				playerCharacter.BaseStats
			);

			initializeSoftwarePanel(softwareXPRewarded);
			
			ResultsState = BattleResultsGuiState.LevelUp;
		}

		/// <summary>
		/// Deduplicates by JmGuid and drops software that is at max level or has CanLevelUp false.
		/// For example, if the battle used software A twice and B once, UsedSoftware gains A and B
		/// once each.
		/// </summary>
		private void getUniqueUsedSoftware() {
			List<string> usedBaseSoftwareCodes = new List<string>();
			foreach (var software in BattleController.Instance.UsedSoftware) {
				if (!usedBaseSoftwareCodes.Contains(software.JmGuid) && !software.IsMaxLevel() && software.CanLevelUp) {
					usedBaseSoftwareCodes.Add(software.JmGuid);
					UsedSoftware.Add(software);
				}
			}
		}

		/// <summary>
		/// DestroyImmediate removes the old panels from the hierarchy at once, so they are gone
		/// before the new panels are parented under the same object.
		/// </summary>
		private void initializeSoftwarePanel(int xpRewarded) {
			foreach (var softwarePanel in SoftwareComponentPanel.GetComponentsInChildren<SoftwareXPPanel>()) {
				DestroyImmediate(softwarePanel.gameObject);
			}
			var count = 0;
			foreach (var software in UsedSoftware) {
				// At most 12 panels are built, but software past the twelfth still stays in
				// UsedSoftware and still receives experience in ApplyLevelUp.
				if (count < 12) {
					var softwarePanel = Instantiate(SoftwareXPPanelPrefab);
					// Parenting with worldPositionStays set to true changes the local scale, so
					// the scale is reset to one afterwards.
					softwarePanel.transform.SetParent(SoftwareComponentPanel.transform, true);
					softwarePanel.transform.localScale = Vector3.one;
					var component = softwarePanel.GetComponent<SoftwareXPPanel>();
					component.InitializePanel(software, xpRewarded);
					newSoftwareXPPanels.Add(component);
				}
				count++;
			}
		}

	}
}
