/*
 * Runs a developer panel over the world. It shows a frame-rate counter and the bonus move meter,
 * and has toggles for random battles and for player collision. It also has sub-lists of cutscenes,
 * hardware, software and build scenes whose entries call back into this manager. Show captures the
 * current UI selection and initialises state, Hide or OnDisable restores the selection and the
 * saved WorldState. Each sub-list is rebuilt from assets when opened, and its first entry is
 * selected one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Game.Gui.Widgets;
using Code.Game.Character;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Game.Cutscene;
using Code.Game.Gui.Widgets.Debug;
using Code.Game.ScriptableObjects.Scenes;
using Code.Game.Session;
using Code.Utils;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui {
	public class DebugGuiManager : MonoBehaviour {

		/// <summary>
		/// Set by whoever opens the panel; Hide and OnDisable write it back to WorldController so
		/// the world resumes in the state it had before.
		/// </summary>
		public WorldState PreviousWorldState;

		public GameObject DebugPanel;

		public Text FpsCounter;

		public GuiToggle BattleToggle;
		public GuiToggle NoclipToggle;

		public Text DangerCounterText;
		public Text BonusMoveCounterText;

		public Selectable CutsceneMetaSelectable;
		public Selectable HardwareSelectable;
		public Selectable SoftwareSelectable;
		public Selectable MapsSelectable;

		public GameObject MainControls;

		public GameObject CutsceneMetaPrefab;
		public GameObject CutsceneMetaContainer;
		public GameObject CutsceneMetaContent;

		public GameObject HardwarePrefab;
		public GameObject HardwareContainer;
		public GameObject HardwareContent;

		public GameObject SoftwarePrefab;
		public GameObject SoftwareContainer;
		public GameObject SoftwareContent;

		public BuildSceneList BuildSceneList;
		public GameObject MapsPrefab;
		public GameObject MapsContainer;
		public GameObject MapsContent;

		private int frameCount;
		/// <summary>
		/// Ring of the last 1024 frame durations in seconds; frameCount is the next slot to write.
		/// </summary>
		private float[] frames = new float[1024];
		private float fps;

		/// <summary>
		/// Whatever had focus before the panel opened, so the controller focus can be handed back
		/// on close.
		/// </summary>
		private GameObject previouslySelectedSelectable;

		public void Show() {
			MainControls.SetActive(true);
			CutsceneMetaContainer.SetActive(false);
			HardwareContainer.SetActive(false);
			SoftwareContainer.SetActive(false);
			MapsContainer.SetActive(false);

			previouslySelectedSelectable = EventSystem.current.currentSelectedGameObject;

			// Seeds every sample with 0.017 s so the counter reads about 58.8 fps (1024 / 17.408)
			// at once instead of starting from a sum of zero.
			for (int i = 0; i < frames.Length; i++) {
				frames[i] = 0.017f;
			}

			var startingBattleToggle = true;
			var startingNoclipToggle = true;

			// Without a WorldController both toggles default to on.
			if (WorldController.Instance != null) {
				startingBattleToggle = WorldController.Instance.GetBattlesEnabled();
				// The noclip toggle is on when the player is not on the Noclip layer, so on means
				// collision is active.
				startingNoclipToggle = WorldController.Instance.PlayerEntity.gameObject.layer != LayerMask.NameToLayer("Noclip");
			}

			BattleToggle.SetToggle(startingBattleToggle);
			NoclipToggle.SetToggle(startingNoclipToggle);

			BattleToggle.gameObject.SetActive(true);
			BonusMoveCounterText.gameObject.SetActive(false);

			// The first list entry and the battle toggle are selected later in a coroutine, after
			// the cutscene list has been rebuilt.
			StartCoroutine(waitForFrameBasedInitialisation());
		}

		public void Hide() {
			WorldController.Instance.WorldState = PreviousWorldState;
			gameObject.SetActive(false);
		}

		public void OnDisable() {
			// Fix so controls still function if player
			//	has pressed prefab magic button and not submit/cancel
			if (previouslySelectedSelectable != null) {
				if (EventSystem.current != null) {
					EventSystem.current.SetSelectedGameObject(previouslySelectedSelectable);
				}

				if (WorldController.Instance != null) {
					WorldController.Instance.WorldState = PreviousWorldState;
				}
			}
		}

	    /// <summary>
	    /// The meter text is refreshed every frame only while a session exists.
	    /// </summary>
	    public void Update() {
	        if (SessionManager.Instance != null) {
	            BonusMoveCounterText.text = SessionManager.Instance.SessionData.PlayerCharacterSheet.BonusMoveMeter
	                .ToString(System.Globalization.CultureInfo.CurrentCulture);
	        }

	        // When the ring is full the index wraps to zero; that frame's duration is not stored.
	        if (frameCount < frames.Length) {
				frames[frameCount] = Time.deltaTime;
				frameCount++;
			} else {
				frameCount = 0;
			}

			// The average frame rate is the sample count divided by the total time of the samples.
			fps = frames.Length / frames.Sum();

			FpsCounter.text = fps.ToString();
		}

		public void OnSubmitBattleToggle() {
			BattleToggle.SetToggle(!BattleToggle.ToggleState);
			WorldController.Instance.SetBattlesEnabled(BattleToggle.ToggleState);
		}

		public void OnSubmitNoclipToggle() {
			NoclipToggle.SetToggle(!NoclipToggle.ToggleState);

			var layer = LayerMask.NameToLayer("Noclip");
			// A toggle that is now off moves the player to the Noclip layer, and a toggle that is
			// on returns the player to layer 0, Unity's Default layer.
			if (!NoclipToggle.ToggleState) {
				WorldController.Instance.PlayerEntity.gameObject.layer = layer;
			} else {
				WorldController.Instance.PlayerEntity.gameObject.layer = 0;
			}
		}

		public void SetDangerCounter(int status) {
			DangerCounterText.text = status.ToString();
		}

		public void ShowCutscenes() {
			MainControls.SetActive(false);
			CutsceneMetaContainer.SetActive(true);

			StartCoroutine(waitOneFrameToShowCutsceneMeta());
		}

		public void HideCutscenes() {
			MainControls.SetActive(true);
			CutsceneMetaContainer.SetActive(false);
			CutsceneMetaSelectable.Select();
		}

		public void ShowHardware() {
			MainControls.SetActive(false);
			HardwareContainer.SetActive(true);

			StartCoroutine(waitOneFrameToShowHardware());
		}

		public void HideHardware() {
			MainControls.SetActive(true);
			HardwareContainer.SetActive(false);
			HardwareSelectable.Select();
		}

		public void ShowSoftware() {
			MainControls.SetActive(false);
			SoftwareContainer.SetActive(true);

			StartCoroutine(waitOneFrameToShowSoftware());
		}

		public void HideSoftware() {
			MainControls.SetActive(true);
			SoftwareContainer.SetActive(false);
			SoftwareSelectable.Select();
		}
		
		public void ShowMaps() {
			MainControls.SetActive(false);
			MapsContainer.SetActive(true);
			
			StartCoroutine(waitOneFrameToShowMaps());
		}
		
		public void HideMaps() {
			MainControls.SetActive(true);
			MapsContainer.SetActive(false);
			MapsSelectable.Select();
		}

		/// <summary>
		/// Sets the meter to 255 and updates its text straight away instead of waiting for the next
		/// Update.
		/// </summary>
		public void SetFullBonusMeter() {
			SessionManager.Instance.SessionData.PlayerCharacterSheet.BonusMoveMeter = CharacterSheet.BonusMoveMeterMax;
			BonusMoveCounterText.text = SessionManager.Instance.SessionData.PlayerCharacterSheet.BonusMoveMeter
				.ToString();
		}

		/// <summary>
		/// When no assets are found the old entries are kept rather than emptied.
		/// </summary>
		private void populateCutsceneMeta() {
			var cutsceneMeta = Resources.LoadAll<CutsceneMeta>("Data/CutsceneMeta/New");
			if (cutsceneMeta.Length != 0) {
				foreach (Transform child in CutsceneMetaContent.transform) {
					Destroy(child.gameObject);
				}

				foreach (var meta in cutsceneMeta) {
					var instantiatedCutscene = Instantiate(CutsceneMetaPrefab);

					instantiatedCutscene.transform.SetParent(CutsceneMetaContent.transform);
					instantiatedCutscene.transform.localScale = Vector3.one;

					var guiToggle = instantiatedCutscene.GetComponent<CutsceneMetaGuiToggle>();

					// Falls back to the asset name when DisplayName is empty.
					var displayName = meta.DisplayName != string.Empty ? meta.DisplayName : meta.name;
					guiToggle.SetCutsceneMeta(this, meta, displayName);
				}
			}
		}

		/// <summary>
		/// Each entry is given this manager, the hardware asset and its asset name, and the entry
		/// uses them when it is submitted.
		/// </summary>
		private void populateHardware() {
			var hardwareCharacteristics = Resources.LoadAll<BaseHardware>("Data/Equipment/Hardware/");
			if (hardwareCharacteristics.Length != 0) {
				foreach (Transform child in HardwareContent.transform) {
					Destroy(child.gameObject);
				}

				foreach (var hardware in hardwareCharacteristics) {
					var instantiatedHardware = Instantiate(HardwarePrefab);

					instantiatedHardware.transform.SetParent(HardwareContent.transform);
					instantiatedHardware.transform.localScale = Vector3.one;

					// Initialize the HardwareGuiToggle
					var guiToggle = instantiatedHardware.GetComponent<HardwareGuiToggle>();

					var displayName = hardware.name;
					guiToggle.SetBaseHardware(this, hardware, displayName);
				}
			}
		}

		private void populateSoftware() {
			var softwareDatabase = Resources.LoadAll<BaseSoftware>("Data/Equipment/Software/");

			if (softwareDatabase.Length != 0) {
				foreach (Transform child in SoftwareContent.transform) {
					Destroy(child.gameObject);
				}

				foreach (var software in softwareDatabase) {
					var instantiatedSoftware = Instantiate(SoftwarePrefab);

					instantiatedSoftware.transform.SetParent(SoftwareContent.transform);
					instantiatedSoftware.transform.localScale = Vector3.one;

					// Initialize the SoftwareGuiToggle
					var guiToggle = instantiatedSoftware.GetComponent<SoftwareGuiToggle>();

					var displayName = software.name;
					guiToggle.SetBaseSoftware(this, software, displayName);
				}
			}
		}

		/// <summary>
		/// Unlike the asset lists, the maps list is always cleared, even when LocalScenes is empty.
		/// </summary>
		private void populateMaps() {
			foreach (Transform child in MapsContent.transform) {
				Destroy(child.gameObject);
			}
				
			foreach (var map in BuildSceneList.LocalScenes) {
				var instantiatedMap = Instantiate(MapsPrefab);

				instantiatedMap.transform.SetParent(MapsContent.transform);
				instantiatedMap.transform.localScale = Vector3.one;

				var guiToggle = instantiatedMap.GetComponent<MapGuiToggle>();
				
				var displayName = map.Name;
				guiToggle.SetMap(this, map, displayName);
			}
		}

		/// <summary>
		/// The bonus meter text is hidden in Show and only turned back on here, one frame later.
		/// </summary>
		private IEnumerator waitForFrameBasedInitialisation() {
			populateCutsceneMeta();
			yield return null; // Wait one frame

			BonusMoveCounterText.gameObject.SetActive(true);
			yield return null;
			// The battle toggle gets focus one more frame later, then its highlight animation is
			// forced and the select sound plays.
			BattleToggle.Select();
			BattleToggle.SetAnimation(GuiAnimation.Highlighted);

			AudioController.Instance.PlayGuiSfx(GuiSFX.Select);
		}

		/// <summary>
		/// Destroy only takes effect at the end of the frame, so the wait makes sure the selectable
		/// found below is a new entry and not one that is about to be removed.
		/// </summary>
		private IEnumerator waitOneFrameToShowCutsceneMeta() {
			populateCutsceneMeta();
			yield return null; // Wait one frame
			CutsceneMetaContent.GetComponentInChildren<Selectable>().Select();
		}

		private IEnumerator waitOneFrameToShowHardware() {
			populateHardware();
			yield return null; // Wait one frame
			HardwareContainer.GetComponentInChildren<Selectable>().Select();
		}

		private IEnumerator waitOneFrameToShowSoftware() {
			populateSoftware();
			yield return null; // Wait one frame
			SoftwareContainer.GetComponentInChildren<Selectable>().Select();
		}

		private IEnumerator waitOneFrameToShowMaps() {
			populateMaps();
			yield return null; // Wait one frame
			MapsContainer.GetComponentInChildren<Selectable>().Select();
		}
	}
}
