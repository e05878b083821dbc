/*
 * Runs the equip tab of the game menu, where the player edits which software each preset of their
 * deck holds. On enable, each deck preset is copied twice: once as an untouched snapshot and once
 * as a working copy. The runtime-built list items add and remove guids only in the working copy.
 * FinishEditingPreset writes one edited preset back into the deck, and
 * CancelInstallingSoftwareAndCloseMenu restores every preset from the snapshot. EquipTabState
 * decides what UpdateInput and the select callbacks respond to. Many selections and list refreshes
 * are deferred one frame through coroutines, because Unity's Destroy only takes effect at the end
 * of the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Events.EventTypes.Gui;
using Code.Game.Battle;
using Code.Game.Battle.Actions.Misc;
using Code.Game.Character.Equipment;
using Code.Game.Character.Equipment.Software;
using Code.Game.Gui.Widgets.Tabs;
using Code.Game.Session;
using Code.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
	/// <summary>
	/// Behaves differently depending on whether the inherited GameMenuGuiManager is set. With a
	/// manager, cancelling closes the tab at once. Without one, preset buttons navigate down to
	/// DoneButton and a dirty cancel asks for confirmation first.
	/// </summary>
	public class EquipTabContent : TabContent
	{
		public EventSystem EventSystem;
		public List<DeckPresetSelectable> DeckPresetSelectables = new List<DeckPresetSelectable>();
		public MenuPlayerPanel MenuPlayerPanel;
		public GameObject RamUsageContainer;
		public Selectable DoneButton;
		public Selectable CancelButton;
		public LineUiJoiner PresetLineUiJoiner;
		public GameObject CancelExitMenu;
		public Selectable CancelExitNoSelectable;
		public Selectable CancelExitInitialSelected;
		public GameObject SaveExitMenu;
		public Selectable SaveExitNoSelectable;
		public Selectable SaveExitInitialSelected;
		public GameObject CurrentSoftwareListContent;
		public GameObject AvailableSoftwareListContent;
		public GameObject CurrentSoftwareListItemPrefab;
		public GameObject AvailableSoftwareListItemPrefab;
		public Text SoftwareRamCost;
		public Text SoftwareManaCost;
		public Text SoftwareDescription;
		public EquipSoftwareXp EquipSoftwareXp;
		public HelpTextContainer HelpTextContainer;
		public GuiTutorial GuiTutorial;
		public EquipTabState EquipTabState;
		/// <summary>
		/// Snapshot of the deck presets taken in OnTabEnable, indexed like deck.SoftwarePresets. It
		/// is used for dirty checks and for restoring the deck on cancel.
		/// </summary>
		private List<SoftwarePreset> originalSoftwarePresets = new List<SoftwarePreset>();
		/// <summary>
		/// Working copies that the list item callbacks edit; a preset reaches the deck only through
		/// FinishEditingPreset.
		/// </summary>
		private List<SoftwarePreset> newSoftwarePresets = new List<SoftwarePreset>();
		/// <summary>
		/// Active preset index at enable time, compared in IsInstallingSoftwareDirty and restored
		/// on cancel.
		/// </summary>
		private int originalActivePresetIndex;
		public Selectable LastSelectedPreset;
		/// <summary>
		/// Index shared by DeckPresetSelectables, newSoftwarePresets and the deck presets. It is
		/// set by SetActivePresetIcon and OnSelectPreset.
		/// </summary>
		private int currentlySelectedPreset;
		private Deck playerDeck;
		/// <summary>
		/// Selectable that focus returns to when an exit menu closes; it is only overwritten when
		/// the event's object has a Selectable.
		/// </summary>
		private Selectable selectableThatCalledExit;

		public override void OnTabEnable()
		{
			if (GameMenuGuiManager != null)
			{
				GameMenuGuiManager.GameMenuState = GameMenuState.EquipTab;
			}

			// Clearing first keeps a second enable from appending to the copies made the last
			// time.
			originalSoftwarePresets.Clear();
			newSoftwarePresets.Clear();
			playerDeck = SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck;
			List<SoftwarePreset> softwarePresets = playerDeck.SoftwarePresets;
			// Each index gets fresh SoftwarePreset objects filled element by element, rather than
			// sharing the deck's lists, so both copies start equal to the deck.
			for (int index = 0; index < softwarePresets.Count; index++)
			{
				originalSoftwarePresets.Add(new SoftwarePreset());
				newSoftwarePresets.Add(new SoftwarePreset());
				originalSoftwarePresets[index].SoftwareGuids.Clear();
				originalSoftwarePresets[index].SoftwareGuids.AddRange(softwarePresets[index].SoftwareGuids);
				originalSoftwarePresets[index].SoftwareOrder = softwarePresets[index].SoftwareOrder;
				newSoftwarePresets[index].SoftwareGuids.Clear();
				newSoftwarePresets[index].SoftwareGuids.AddRange(softwarePresets[index].SoftwareGuids);
				newSoftwarePresets[index].SoftwareOrder = softwarePresets[index].SoftwareOrder;
			}

			originalActivePresetIndex = playerDeck.CurrentActivePresetIndex;
			MenuPlayerPanel.UpdatePlayerStats(SessionManager.Instance.SessionData.PlayerCharacterSheet);
			if (CancelExitMenu != null) CancelExitMenu.SetActive(false);
			if (SaveExitMenu != null) SaveExitMenu.SetActive(false);
			gameObject.SetActive(true);
			// No index is passed, so both lists are built for preset 0 by the default argument.
			// InitializeScreen then points currentlySelectedPreset at the active preset for the
			// RAM display.
			populateCurrentSoftwareListForPresetIndex();
			populateAvailableSoftwareListForPresetIndex();
			InitializeScreen();
			// Clearing the selection means the Select() calls that follow register as a change of
			// selected object.
			EventSystem.SetSelectedGameObject(null);

			if (GuiTutorial != null)
			{
				GuiTutorial.Init();
			}
			// The tutorial opens automatically only while the character sheet flag is set and a
			// tutorial exists; otherwise the active preset's button takes focus.
			if (SessionManager.Instance.SessionData.PlayerCharacterSheet.ShowSoftwareTutorial && GuiTutorial != null)
			{
				GuiTutorial.Show();
				EquipTabState = EquipTabState.Tutorial;
			}
			else
			{
				if (GuiTutorial != null)
				{
					GuiTutorial.gameObject.SetActive(false);
				}
				EquipTabState = EquipTabState.SelectingPreset;
				DeckPresetSelectables[playerDeck.CurrentActivePresetIndex].GetComponent<Selectable>().Select();
			}

			// Chains the preset buttons vertically. With three presets, index 0 gets no previous
			// and next 1, index 2 gets previous 1 and no next. The down target is DoneButton only
			// when there is no menu manager.
			for (int i = 0; i < DeckPresetSelectables.Count; i++)
			{
				Selectable pSelectable = null;
				Selectable nSelectable = null;
				Selectable dSelectable = null;
				if (i > 0)
				{
					pSelectable = DeckPresetSelectables[i - 1].Selectable;
				}
				if (i < DeckPresetSelectables.Count - 1)
				{
					nSelectable = DeckPresetSelectables[i + 1].Selectable;
				}
				if (GameMenuGuiManager == null)
				{
					dSelectable = DoneButton;
				}
				DeckPresetSelectables[i].SetNavigation(pSelectable, nSelectable, dSelectable);
				DeckPresetSelectables[i].EquipTabContent = this;
			}
		}

		public override void OnTabDisable()
		{
			// Marking the tab Disabled makes UpdateInput match none of its cases and blocks tab
			// switching until the next enable.
			EquipTabState = EquipTabState.Disabled;
			gameObject.SetActive(false);
		}

		public override void OnCancelPressed()
		{
			// Only closes from preset selection, so Cancel during the tutorial, software editing
			// or an exit menu is left to those states.
			if (EquipTabState == EquipTabState.SelectingPreset && GameMenuGuiManager != null)
			{
				GameMenuGuiManager.HideOptionContent();
			}
		}

		public override bool CanSelectNextTab()
		{
			// Tab switching is allowed only while choosing a preset, never mid-edit, in the
			// tutorial or in an exit menu.
			return EquipTabState == EquipTabState.SelectingPreset;
		}

		public override bool CanSelectPreviousTab()
		{
			return EquipTabState == EquipTabState.SelectingPreset;
		}

		/// <summary>
		/// Polls the input actions for the current EquipTabState; each case reacts only to presses
		/// made this frame.
		/// </summary>
		public override void UpdateInput()
		{
			switch (EquipTabState)
			{
				case EquipTabState.Tutorial:
					// Next tutorial screen pressed
					if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Action.WasPressed)
					{
						GuiTutorial.ShowNextScreen();
					}

					// Completion is checked in the same frame as the advance, so the last screen
					// closes as soon as ShowNextScreen completes it.
					if (GuiTutorial.IsComplete)
					{
						GuiTutorial.Hide();
						// Clearing the flag stops OnTabEnable from opening the tutorial on later
						// visits.
						SessionManager.Instance.SessionData.PlayerCharacterSheet.ShowSoftwareTutorial = false;
						EquipTabState = EquipTabState.SelectingPreset;
						StartCoroutine((waitOneFrameToSelectPreset()));
					}
					break;
				case EquipTabState.SelectingPreset:
					// Set as current active preset pressed
					if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Stealth.WasPressed)
					{
						// Writes the deck's active index directly. IsInstallingSoftwareDirty sees
						// the change against originalActivePresetIndex, and cancelling restores
						// it.
						SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck.CurrentActivePresetIndex = currentlySelectedPreset;
						SetActivePresetIcon();
						SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.MenuOpen);
					}

					// Show tutorial pressed
					if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Inventory.WasPressed)
					{
						GuiTutorial.Reset();
						GuiTutorial.Show();
						SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.MenuOpen);
						EquipTabState = EquipTabState.Tutorial;
						// Keeps the preset looking highlighted while the selection is cleared so
						// the tutorial takes input.
						DeckPresetSelectables[currentlySelectedPreset].SetAnimation("Highlighted");
						EventSystem.SetSelectedGameObject(null);
					}

					// Cancel pressed
					if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.ExitMenu.WasPressed)
					{
						// Wraps the current preset in an event so OnCancelInstallingSoftware
						// records it as the selectable to return to.
						var data = new BaseEventData(EventSystem)
						{
							selectedObject = DeckPresetSelectables[currentlySelectedPreset].gameObject
						};
						OnCancelInstallingSoftware(data);
					}

					break;
				case EquipTabState.SelectingSoftware:
					// Cancel Editing Preset pressed
					if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.ExitMenu.WasPressed)
					{
						SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Cancel);
						// Leaving editing commits the working preset to the deck instead of
						// discarding it; only CancelInstallingSoftwareAndCloseMenu reverts to the
						// snapshot.
						FinishEditingPreset();
						MakeSoftwareSelectablesNonInteractable();
					}

					// Order software pressed
					if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Inventory.WasPressed)
					{
						// Cycles the working preset's order and re-sorts both lists in place
						// through sibling indexes, without rebuilding any items. Available items
						// also carry CurrentSoftwareSelectable.
						newSoftwarePresets[currentlySelectedPreset].SetToNextSoftwareOrder();
						// Update Current software
						OrderListOfSoftware(CurrentSoftwareListContent.GetComponentsInChildren<CurrentSoftwareSelectable>().ToList(), newSoftwarePresets[currentlySelectedPreset].SoftwareOrder);
						// Update Available software
						OrderListOfSoftware(AvailableSoftwareListContent.GetComponentsInChildren<CurrentSoftwareSelectable>().ToList(), newSoftwarePresets[currentlySelectedPreset].SoftwareOrder);
						SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Confirm);
					}
					break;
			}
		}

		/// <summary>
		/// Yielding null resumes on the next frame, after the tutorial has hidden, and then selects
		/// the active preset.
		/// </summary>
		private IEnumerator waitOneFrameToSelectPreset()
		{
			yield return null;
			DeckPresetSelectables[playerDeck.CurrentActivePresetIndex].GetComponent<Selectable>().Select();
		}

		private IEnumerator waitOneFrameToSelectSelectableThatCalledExit()
		{
			yield return null;
			selectableThatCalledExit.Select();
		}

		/// <summary>
		/// Resets the detail panel to placeholders and redraws the active preset marker, RAM icons
		/// and help text.
		/// </summary>
		public void InitializeScreen()
		{
			SoftwareRamCost.text = "-";
			SoftwareManaCost.text = "-";
			SoftwareDescription.text = "";
			EquipSoftwareXp.SetXp(null);
			SetActivePresetIcon();
			UpdateRam();
			HelpTextContainer.SetAllBlank();
		}

		/// <summary>
		/// Besides the icons, this moves currentlySelectedPreset to the deck's active preset and
		/// aims the line joiner at that button.
		/// </summary>
		public void SetActivePresetIcon()
		{
			for (var i = 0; i < DeckPresetSelectables.Count; i++)
			{
				if (i == SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck.CurrentActivePresetIndex)
				{
					currentlySelectedPreset = i;
					DeckPresetSelectables[i].SetAsCurrentActive();
					DeckPresetSelectables[i].SetAnimation("Highlighted");
					PresetLineUiJoiner.ToRectTransform = DeckPresetSelectables[i].GetComponent<RectTransform>();
					PresetLineUiJoiner.UpdatePoints();
				}
				else
				{
					DeckPresetSelectables[i].SetNotCurrentActive();
				}
			}
		}

		/// <summary>
		/// Ignored outside SelectingPreset, so focus moves during editing or the tutorial do not
		/// rebuild the lists. Otherwise it rebuilds both lists from the working copy of the newly
		/// focused preset.
		/// </summary>
		public void OnSelectPreset(BaseEventData baseEventData)
		{
			if (EquipTabState != EquipTabState.SelectingPreset)
			{
				return;
			}

			var selectable = baseEventData.selectedObject.GetComponent<DeckPresetSelectable>();
			currentlySelectedPreset = selectable.PresetIndex;
			populateCurrentSoftwareListForPresetIndex(currentlySelectedPreset);
			populateAvailableSoftwareListForPresetIndex(currentlySelectedPreset);
			UpdateRam();
			HelpTextContainer.SetText("Edit", "Main menu", "Set as default", "Show tutorial");
		}

		public void OnSubmitPreset(BaseEventData baseEventData)
		{
			// Turning off both interactable and enabled on every preset button keeps navigation
			// inside the software lists while editing.
			foreach (var preset in DeckPresetSelectables)
			{
				var presetSelectable = preset.GetComponent<Selectable>();
				presetSelectable.interactable = false;
				presetSelectable.enabled = false;
			}
			if (DoneButton != null) DoneButton.interactable = false;
			if (CancelButton != null) CancelButton.interactable = false;
			MakeSoftwareSelectablesInteractable();
			SelectFirstSoftwareItem();
			EquipTabState = EquipTabState.SelectingSoftware;
			// Deferred one frame so the Normal and Disabled triggers land after the transitions
			// the preset buttons start when made non-interactable.
			StartCoroutine(waitForFrameToOverridePresetAnimation());
		}

		private IEnumerator waitForFrameToOverridePresetAnimation()
		{
			yield return null;
			foreach (var preset in DeckPresetSelectables)
			{
				var animator = preset.GetComponent<Animator>();
				// Current preset
				if (preset.PresetIndex == currentlySelectedPreset)
				{
					animator.SetTrigger("Normal");
				}
				// Not current preset
				else
				{
					animator.SetTrigger("Disabled");
				}
			}
		}

		private void MakeSoftwareSelectablesInteractable()
		{
			// Refreshes the RAM icons, then makes every installed item interactable and gives each
			// available item the look matching the RAM left in the working preset.
			var deck = SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck;
			UpdateRam();
			var softwareSelectables = CurrentSoftwareListContent.GetComponentsInChildren<Selectable>();
			var availableSoftwareSelectables = AvailableSoftwareListContent.GetComponentsInChildren<CurrentSoftwareSelectable>();
			foreach (var softwareSelectable in softwareSelectables)
			{
				softwareSelectable.interactable = true;
			}

			foreach (var availableSelectable in availableSoftwareSelectables)
			{
				var selectable = availableSelectable.GetComponent<Selectable>();
				// Can't install
				if (availableSelectable.Software.RamCost > deck.AvailableRamForPresetList(newSoftwarePresets[currentlySelectedPreset].SoftwareGuids))
				{
					// Keep interactable so it can be selected to show Error sfx
					selectable.interactable = true;
					setUnavailableSoftwareSelectableTriggers(selectable);
				}
				// Can install
				else
				{
					selectable.interactable = true;
					setAvailableSoftwareSelectableTriggers(selectable);
				}
			}
		}

		/// <summary>
		/// Clears any queued trigger so one left over from the previous look cannot fire after the
		/// trigger names are swapped.
		/// </summary>
		private void resetSelectableTriggers(Selectable selectable)
		{
			selectable.animator.ResetTrigger("Normal");
			selectable.animator.ResetTrigger("Highlighted");
			selectable.animator.ResetTrigger("Disabled");
			selectable.animator.ResetTrigger("Pressed");
			selectable.animator.ResetTrigger("DisabledHighlighted");
		}

		/// <summary>
		/// Restores the standard trigger names so the Selectable's own transitions show the normal
		/// look.
		/// </summary>
		private void setAvailableSoftwareSelectableTriggers(Selectable selectable)
		{
			selectable.animationTriggers.normalTrigger = "Normal";
			selectable.animationTriggers.highlightedTrigger = "Highlighted";
			resetSelectableTriggers(selectable);
			selectable.animator.SetTrigger("Normal");
		}

		/// <summary>
		/// Maps the normal and highlighted transitions to Disabled triggers, so an unaffordable
		/// item looks greyed even while focused.
		/// </summary>
		private void setUnavailableSoftwareSelectableTriggers(Selectable selectable)
		{
			selectable.animationTriggers.normalTrigger = "Disabled";
			selectable.animationTriggers.highlightedTrigger = "DisabledHighlighted";
			resetSelectableTriggers(selectable);
			selectable.animator.SetTrigger("Disabled");
		}

		private void MakeSoftwareSelectablesNonInteractable()
		{
			var softwareSelectables = CurrentSoftwareListContent.GetComponentsInChildren<Selectable>();
			var availableSoftwareSelectables = AvailableSoftwareListContent.GetComponentsInChildren<Selectable>();
			foreach (var softwareSelectable in softwareSelectables)
			{
				softwareSelectable.interactable = false;
			}
			foreach (var availableSelectable in availableSoftwareSelectables)
			{
				availableSelectable.interactable = false;
			}
		}

		/// <summary>
		/// Prefers the first installed item. If the preset has nothing installed, it selects the
		/// first interactable available item, and if there is none, nothing gets selected.
		/// </summary>
		private void SelectFirstSoftwareItem()
		{
			var softwareSelectables = CurrentSoftwareListContent.GetComponentsInChildren<Selectable>();
			if (softwareSelectables.Length > 0)
			{
				softwareSelectables[0].Select();
				return;
			}

			var availableSoftwareSelectables = AvailableSoftwareListContent.GetComponentsInChildren<Selectable>();
			foreach (var availableSelectable in availableSoftwareSelectables)
			{
				// Only interactable selectables are available software that can be installed
				if (availableSelectable.interactable)
				{
					availableSelectable.Select();
					return;
				}
			}
		}

		private void FinishEditingPreset()
		{
			// Commits only the preset being edited. The deck's guid list is cleared and refilled
			// from the working copy after OrderSoftware runs on it with the deck, then the order
			// setting is copied across.
			var deck = SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck;
			deck.SoftwarePresets[currentlySelectedPreset].SoftwareGuids.Clear();
			newSoftwarePresets[currentlySelectedPreset].OrderSoftware(deck);
			deck.SoftwarePresets[currentlySelectedPreset].SoftwareGuids.AddRange(newSoftwarePresets[currentlySelectedPreset].SoftwareGuids);
			deck.SoftwarePresets[currentlySelectedPreset].SoftwareOrder = newSoftwarePresets[currentlySelectedPreset].SoftwareOrder;
			// Re-enables every preset button and focuses the edited one before the state returns
			// to SelectingPreset.
			foreach (var preset in DeckPresetSelectables)
			{
				var presetSelectable = preset.GetComponent<Selectable>();
				presetSelectable.enabled = true;
				presetSelectable.interactable = true;
				if (preset.PresetIndex == currentlySelectedPreset)
				{
					HelpTextContainer.SetText("Edit", "Main menu", "Set as default","Show tutorial");
					presetSelectable.Select();
				}
			}
			if (DoneButton != null) DoneButton.interactable = true;
			if (CancelButton != null) CancelButton.interactable = true;
			EquipTabState = EquipTabState.SelectingPreset;
		}

		/// <summary>
		/// Removes the old items, which vanish at the end of the frame, then creates one item for
		/// each software the deck returns for the working preset's guids. The new items are
		/// non-interactable until editing starts.
		/// </summary>
		private void populateCurrentSoftwareListForPresetIndex(int presetIndex = 0)
		{
			var currentSoftwareSelectables = CurrentSoftwareListContent.GetComponentsInChildren<CurrentSoftwareSelectable>();
			for (var i = 0; i < currentSoftwareSelectables.Count(); i++)
			{
				Destroy(currentSoftwareSelectables[i].gameObject);
			}

			var deck = SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck;
			newSoftwarePresets[presetIndex].OrderSoftware(deck);
			foreach (var software in deck.GetSoftwareForPresetList(newSoftwarePresets[presetIndex].SoftwareGuids))
			{
				addCurrentSoftware(software);
			}
		}

		/// <summary>
		/// Builds the uninstalled list from the deck's available software for the working guids,
		/// sorted by the preset's SoftwareOrder.
		/// </summary>
		private void populateAvailableSoftwareListForPresetIndex(int presetIndex = 0)
		{
			var availableSoftwareSelectables = AvailableSoftwareListContent.GetComponentsInChildren<CurrentSoftwareSelectable>();
			for (var i = 0; i < availableSoftwareSelectables.Count(); i++)
			{
				Destroy(availableSoftwareSelectables[i].gameObject);
			}
			var deck = SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck;
			foreach (var software in SoftwarePreset.OrderSoftwareList(deck.GetAvailableSoftwareForPresetList(newSoftwarePresets[presetIndex].SoftwareGuids), newSoftwarePresets[presetIndex].SoftwareOrder, deck))
			{
				addAvailableSoftware(software);
			}
		}

		/// <summary>
		/// Creates one installed entry. selectOnCreate doubles as the interactable flag, true when
		/// the software has just moved over from the available list during editing.
		/// </summary>
		private void addCurrentSoftware(BaseSoftware baseSoftware, bool selectOnCreate = false, bool updateAvailable = false)
		{
			var softwareGameObject = Instantiate(CurrentSoftwareListItemPrefab);

			// Passing false keeps the item's local layout values under the list content instead of
			// preserving its world position.
			softwareGameObject.transform.SetParent(CurrentSoftwareListContent.transform, false);
			softwareGameObject.transform.localScale = Vector3.one;
			var currentSoftwareSelectable = softwareGameObject.GetComponent<CurrentSoftwareSelectable>();
			currentSoftwareSelectable.Software = baseSoftware;
			currentSoftwareSelectable.Name.text = baseSoftware.SoftwareName;
			currentSoftwareSelectable.RamCost.text = baseSoftware.RamCost.ToString();
			var softwareSelectableIcons = softwareGameObject.GetComponent<SoftwareSelectableIcons>();
			if (baseSoftware.GuiIconListItem != null)
			{
				softwareSelectableIcons.SoftwareIcon.sprite = baseSoftware.GuiIconListItem;
			}
			var selectable = softwareGameObject.GetComponent<Selectable>();
			selectable.interactable = selectOnCreate;

			var eventTrigger = softwareGameObject.GetComponent<EventTrigger>();
			var submitPressedEntry = new EventTrigger.Entry();
			submitPressedEntry.eventID = EventTriggerType.Submit;
			// Submit uninstalls the entry; the focused object passed in by the event is the one
			// removed.
			submitPressedEntry.callback.AddListener((eventData) => { removeCurrentSoftware(eventData.selectedObject); });
			eventTrigger.triggers.Add(submitPressedEntry);

			// A second listener on the shared select entry previews the RAM: oldRam equal to the
			// cost marks the icons that uninstalling would free.
			var selectEntry = setSoftwareOnSelect(baseSoftware, eventTrigger);
			selectEntry.callback.AddListener((eventData) =>
			{
				UpdateRam(baseSoftware.RamCost, 0);
				HelpTextContainer.SetText("Uninstall software from preset", "Finish editing", string.Empty, "Order software");
			});

			var cancelPressedEntry = new EventTrigger.Entry();
			cancelPressedEntry.eventID = EventTriggerType.Cancel;
			// Cancel on an item commits the preset and leaves editing, the same as ExitMenu in
			// UpdateInput.
			cancelPressedEntry.callback.AddListener((eventData) =>
			{
				SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Cancel);
				FinishEditingPreset();
				MakeSoftwareSelectablesNonInteractable();
			});
			eventTrigger.triggers.Add(cancelPressedEntry);
			// The refresh waits a frame so the destroyed counterpart item has left the hierarchy.
			// With selectOnCreate the new entry is passed for selection; otherwise the first
			// interactable available item is chosen.
			if (updateAvailable)
			{
				if (selectOnCreate)
				{
					StartCoroutine(WaitForFrameToUpdateAvailableSoftwareList(softwareGameObject, true));
				}
				else
				{
					StartCoroutine(WaitForFrameToUpdateAvailableSoftwareList(null, updateAvailable));
				}
			}
		}

		private void removeCurrentSoftware(GameObject selectedObject)
		{
			// Removes the first matching guid from the working preset. The item moves to the
			// available list, created interactable and selected, and the RAM icons are recounted.
			var currentSoftwareSelectable = selectedObject.GetComponent<CurrentSoftwareSelectable>();
			var software = currentSoftwareSelectable.Software;
			newSoftwarePresets[currentlySelectedPreset].SoftwareGuids.Remove(software.JmGuid);
			addAvailableSoftware(software, true, true, true);
			Destroy(currentSoftwareSelectable.gameObject);
			UpdateRam();
		}

		/// <summary>
		/// Creates one uninstalled entry. Its look is chosen from the RAM left at creation time,
		/// and the refresh coroutine may change it later.
		/// </summary>
		private void addAvailableSoftware(BaseSoftware baseSoftware, bool selectOnCreate = false, bool updateAvailable = false, bool setInteractable = false)
		{
			var softwareGameObject = Instantiate(AvailableSoftwareListItemPrefab);

			softwareGameObject.transform.SetParent(AvailableSoftwareListContent.transform, false);
			softwareGameObject.transform.localScale = Vector3.one;
			var availableSoftwareSelectable = softwareGameObject.GetComponent<CurrentSoftwareSelectable>();
			availableSoftwareSelectable.Software = baseSoftware;
			availableSoftwareSelectable.Name.text = baseSoftware.SoftwareName;
			availableSoftwareSelectable.RamCost.text = baseSoftware.RamCost.ToString();
			var softwareSelectableIcons = softwareGameObject.GetComponent<SoftwareSelectableIcons>();
			if (baseSoftware.GuiIconListItem != null)
			{
				softwareSelectableIcons.SoftwareIcon.sprite = baseSoftware.GuiIconListItem;
			}
			var selectable = softwareGameObject.GetComponent<Selectable>();
			selectable.interactable = setInteractable;
			var deck = SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck;
			if (availableSoftwareSelectable.Software.RamCost > deck.AvailableRamForPresetList(newSoftwarePresets[currentlySelectedPreset].SoftwareGuids))
			{
				setUnavailableSoftwareSelectableTriggers(selectable);
			}
			else
			{
				setAvailableSoftwareSelectableTriggers(selectable);
			}

			var eventTrigger = softwareGameObject.GetComponent<EventTrigger>();
			var submitPressedEntry = new EventTrigger.Entry();
			submitPressedEntry.eventID = EventTriggerType.Submit;
			submitPressedEntry.callback.AddListener((eventData) =>
			{
				// RAM is checked again at press time, because installs made since creation change
				// what is left. For example, with 3 free, a cost-3 item installs; with 2 free, it
				// only plays the high-priority error sound.
				if (availableSoftwareSelectable.Software.RamCost <= deck.AvailableRamForPresetList(newSoftwarePresets[currentlySelectedPreset].SoftwareGuids))
				{
					removeAvailableSoftware(eventData.selectedObject);
				}
				else
				{
					SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Error, GuiSFXPriority.High);
				}
			});
			eventTrigger.triggers.Add(submitPressedEntry);

			var selectEntry = setSoftwareOnSelect(baseSoftware, eventTrigger);
			selectEntry.callback.AddListener((eventData) =>
			{
				// newRam equal to the cost previews, past the used icons, the icons that
				// installing would take.
				UpdateRam(0, baseSoftware.RamCost);
				HelpTextContainer.SetText("Install software in preset", "Finish editing", string.Empty, "Order software");
			});

			var cancelPressedEntry = new EventTrigger.Entry();
			cancelPressedEntry.eventID = EventTriggerType.Cancel;
			cancelPressedEntry.callback.AddListener((eventData) =>
			{
				SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Cancel);
				FinishEditingPreset();
				MakeSoftwareSelectablesNonInteractable();
			});
			eventTrigger.triggers.Add(cancelPressedEntry);
			if (updateAvailable)
			{
				if (selectOnCreate)
				{
					StartCoroutine(WaitForFrameToUpdateAvailableSoftwareList(softwareGameObject, true));
				}
				else
				{
					StartCoroutine(WaitForFrameToUpdateAvailableSoftwareList(null, updateAvailable));
				}
			}
		}

		private void removeAvailableSoftware(GameObject selectedObject)
		{
			var availableSoftwareSelectable = selectedObject.GetComponent<CurrentSoftwareSelectable>();
			var software = availableSoftwareSelectable.Software;
			// Adds the guid to the working preset and moves the item to the installed list,
			// created selected and interactable. The available list is then re-evaluated a frame
			// later.
			newSoftwarePresets[currentlySelectedPreset].SoftwareGuids.Add(software.JmGuid);
			addCurrentSoftware(software, true, true);
			Destroy(availableSoftwareSelectable.gameObject);
			UpdateRam();
		}

		/// <summary>
		/// Adds the Select entry that fills the detail panel and returns it, so callers can attach
		/// a second, list-specific listener to the same event.
		/// </summary>
		private EventTrigger.Entry setSoftwareOnSelect(BaseSoftware software, EventTrigger eventTrigger)
		{
			var selectEntry = new EventTrigger.Entry();
			selectEntry.eventID = EventTriggerType.Select;
			selectEntry.callback.AddListener((eventData) =>
			{
				SoftwareRamCost.text = software.RamCost.ToString();
				SoftwareManaCost.text = software.ManaCost.ToString();
				SoftwareDescription.text = software.GetLocalisedDescription();
				EquipSoftwareXp.SetXp(software);
			});
			eventTrigger.triggers.Add(selectEntry);
			return selectEntry;
		}

		/// <summary>
		/// Re-checks every available item against the RAM left after the latest change. For
		/// example, if 2 units were free and a cost-2 item was installed, every remaining item with
		/// a cost of 1 or more switches to the Disabled look.
		/// </summary>
		private void updateAndSelectGivenAvailableSoftwareOrFirstSelectable(GameObject givenSoftware = null, bool selectItem = false)
		{
			var availableSoftwareSelectables = AvailableSoftwareListContent.GetComponentsInChildren<CurrentSoftwareSelectable>();
			var deck = SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck;
			foreach (var availableSelectable in availableSoftwareSelectables)
			{
				var selectable = availableSelectable.GetComponent<Selectable>();
				// Can't install
				if (availableSelectable.Software.RamCost > deck.AvailableRamForPresetList(newSoftwarePresets[currentlySelectedPreset].SoftwareGuids))
				{
					// Keep interactable so it can be selected to show Error sfx
					selectable.interactable = true;
					setUnavailableSoftwareSelectableTriggers(selectable);
				}
				// Can install
				else
				{
					selectable.interactable = true;
					setAvailableSoftwareSelectableTriggers(selectable);
				}
			}

			// The given item is selected only when selectItem is true and it is interactable.
			// Otherwise the first interactable available item is chosen, then the first installed
			// item.
			if (givenSoftware != null && selectItem != false)
			{
				var selectable = givenSoftware.GetComponent<Selectable>();
				if (selectable.IsInteractable())
				{
					selectable.Select();
				}
			}
			else if (selectItem)
			{
				Selectable selectableToSelect = null;
				foreach (var availableSelectable in AvailableSoftwareListContent.GetComponentsInChildren<Selectable>())
				{
					if (availableSelectable.IsInteractable())
					{
						selectableToSelect = availableSelectable;
						break;
					}
				}

				if (selectableToSelect != null)
				{
					selectableToSelect.Select();
					return;
				}

				var currentSoftwareSelectable = CurrentSoftwareListContent.GetComponentInChildren<Selectable>();
				currentSoftwareSelectable.Select();
			}
		}

		/// <summary>
		/// Selects again one frame later, after the current frame's UI updates.
		/// </summary>
		private IEnumerator WaitForFrameToSelectAThing(Selectable selectable)
		{
			yield return null;
			selectable.Select();
		}

		private IEnumerator WaitForFrameToUpdateAvailableSoftwareList(GameObject selectable = null, bool selectItem = false)
		{
			yield return null;
			updateAndSelectGivenAvailableSoftwareOrFirstSelectable(selectable, selectItem);
		}

		/// <summary>
		/// Looks up the software by JmGuid, first among installed items and then among available
		/// ones. It resets that item's triggers and selects it one more frame later; a null
		/// argument only logs.
		/// </summary>
		private IEnumerator WaitForFrameToUpdateSoftwareListsAndSelectPreviouslySelected(BaseSoftware baseSoftware = null)
		{
			yield return null;
			if (baseSoftware == null)
			{
				UnityEngine.Debug.Log("No base software");
				yield break;
			}

			Selectable selectable = null;
			var currentSoftwareSelectable = CurrentSoftwareListContent.GetComponentsInChildren<CurrentSoftwareSelectable>().ToList().FirstOrDefault(i => i.Software.JmGuid == baseSoftware.JmGuid);
			UnityEngine.Debug.Log(currentSoftwareSelectable, currentSoftwareSelectable);
			if (currentSoftwareSelectable != null)
			{
				currentSoftwareSelectable.ResetTriggers();
				selectable = currentSoftwareSelectable.GetComponent<Selectable>();
				StartCoroutine(WaitForFrameToSelectAThing(selectable));
				yield break;
			}

			var availableSoftwareSelectable = AvailableSoftwareListContent.GetComponentsInChildren<CurrentSoftwareSelectable>().ToList().FirstOrDefault(i => i.Software.JmGuid == baseSoftware.JmGuid);
			UnityEngine.Debug.Log(availableSoftwareSelectable, availableSoftwareSelectable);
			if (availableSoftwareSelectable != null)
			{
				availableSoftwareSelectable.ResetTriggers();
				selectable = availableSoftwareSelectable.GetComponent<Selectable>();
				StartCoroutine(WaitForFrameToSelectAThing(selectable));
			}
		}

		public void UpdateRam()
		{
			// Redraws the icons without marking any software as freed or added.
			UpdateRam(0, 0);
		}

		/// <summary>
		/// Draws the RAM bar, one icon per unit. For example, with the preset using 5 and oldRam 2,
		/// icons 0–4 are enabled and 3–4 marked old; with newRam 3, icons 5–7 are marked new.
		/// </summary>
		public void UpdateRam(int oldRam, int newRam)
		{
			var deck = SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck;
			var currentPresetRamCost = deck.CurrentTotalRamCostForPresetList(newSoftwarePresets[currentlySelectedPreset].SoftwareGuids);
			var ramUsageIcons = RamUsageContainer.GetComponentsInChildren<RamUsageIcon>();
			ramUsageIcons.ToList().ForEach((icon) =>
			{
				icon.Disable();
			});
			// Set up ram icons
			for (var i = 0; i < currentPresetRamCost; i++)
			{
				ramUsageIcons[i].Enable();
			}

			// Set up old ram icons
			for (var i = currentPresetRamCost - oldRam; i < currentPresetRamCost; i++)
			{
				ramUsageIcons[i].SetOld();
			}

			// Set up new ram icons
			for (var i = currentPresetRamCost; i < currentPresetRamCost + newRam && i < ramUsageIcons.Length; i++)
			{
				ramUsageIcons[i].gameObject.SetActive(true);
				ramUsageIcons[i].SetNew();
			}

			// Set up unavailable ram icons
			for (int i = deck.RamSize(true); i < 16; i++)
			{
				if (i < ramUsageIcons.Length)
				{
					ramUsageIcons[i].gameObject.SetActive(true);
					ramUsageIcons[i].SetUnavailable();
				}
			}
		}

		/// <summary>
		/// Reports unsaved changes when the active preset index differs from enable time, or when
		/// any working preset's guids differ from the snapshot's.
		/// </summary>
		private bool IsInstallingSoftwareDirty()
		{
			var deck = SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck;
			var dirty = originalActivePresetIndex != deck.CurrentActivePresetIndex;
			for (int i = 0; i < newSoftwarePresets.Count; i++)
			{
				var newSoftwarePresetGuids = new List<string>();
				newSoftwarePresetGuids.AddRange(newSoftwarePresets[i].SoftwareGuids);
				var originalSoftwarePresetGuids = new List<string>();
				originalSoftwarePresetGuids.AddRange(originalSoftwarePresets[i].SoftwareGuids);
				// Sorted copies are compared, so reordering alone is not a change: [a,b] matches
				// [b,a], but [a,a] does not match [a]. SoftwareOrder changes are not compared.
				var equalPresets = newSoftwarePresetGuids.OrderBy(t => t).SequenceEqual(originalSoftwarePresetGuids.OrderBy(t => t));
				if (!equalPresets)
				{
					dirty = true;
					break;
				}
			}

			return dirty;
		}

		public void OnShowSaveExitMenu(BaseEventData baseEventData)
		{
			// With changes, it remembers the calling selectable and opens the save menu. With
			// none, it finishes at once.
			if (IsInstallingSoftwareDirty())
			{
				var selectable = baseEventData.selectedObject.GetComponent<Selectable>();
				if (selectable != null)
				{
					selectableThatCalledExit = selectable;
				}
				SaveExitMenu.SetActive(true);
				EquipTabState = EquipTabState.ExitMenu;
				// Selects and highlights immediately, then selects again a frame later once the
				// newly activated menu is live.
				SaveExitInitialSelected.Select();
				SaveExitInitialSelected.animator.SetTrigger("Highlighted");
				StartCoroutine(WaitForFrameToSelectAThing(SaveExitInitialSelected));
			}
			else
			{
				FinishedInstallingSoftware();
			}
		}

		public void OnCancelSaveExitMenu()
		{
			SaveExitMenu.SetActive(false);
			EquipTabState = EquipTabState.SelectingPreset;
			// Assumes an earlier exit request stored selectableThatCalledExit; focus goes back
			// there now and again one frame later.
			selectableThatCalledExit.Select();
			selectableThatCalledExit.animator.SetTrigger("Highlighted");
			StartCoroutine(WaitForFrameToSelectAThing(selectableThatCalledExit));
		}

		public void FinishedInstallingSoftware()
		{
			// The deck already holds the edits committed by FinishEditingPreset; dirty only
			// decides whether a battle turn is spent and what the hide event reports.
			var dirty = IsInstallingSoftwareDirty();
			if (BattleController.Instance != null && dirty)
			{
				// In battle, queues a player turn with no target actors whose action is an
				// InstallSoftwareAction on a new GameObject.
				BattleController.Instance.QueueBattleTurn(
					new BattleTurn(BattleController.Instance.PlayerActor, new List<Actor>(), new GameObject("InstallSoftware").AddComponent<InstallSoftwareAction>(), false)
				);
			}
			Raise(new HideSoftwareInstallPanelEvent(dirty));
			gameObject.SetActive(false);
		}

		public void OnCancelInstallingSoftware(BaseEventData baseEventData)
		{
			var selectable = baseEventData.selectedObject.GetComponent<Selectable>();
			if (selectable != null)
			{
				selectableThatCalledExit = selectable;
			}
			// Clearing the selection first stops the focused item from taking input while the
			// cancel flow runs.
			EventSystem.SetSelectedGameObject(null);
			CancelInstallingSoftware();
		}

		public void CancelInstallingSoftware()
		{
			// Without a menu manager, unsaved changes open a confirmation menu a frame later. With
			// a manager, changes are discarded without asking.
			if (GameMenuGuiManager == null)
			{
				if (IsInstallingSoftwareDirty())
				{
					StartCoroutine(waitOneFrameToShowSoftwareExitMenu());
				}
				else
				{
					CancelInstallingSoftwareAndCloseMenu();
				}
			}
			else
			{
				CancelInstallingSoftwareAndCloseMenu();
			}
		}

		public void OnConfirmDiscardChanges()
		{
			CancelInstallingSoftwareAndCloseMenu();
		}

		/// <summary>
		/// Closes the confirmation menu and returns focus to the stored selectable a frame later.
		/// </summary>
		public void OnCancelDiscardChanges()
		{
			EquipTabState = EquipTabState.SelectingPreset;
			CancelExitMenu.SetActive(false);
			StartCoroutine(waitOneFrameToSelectSelectableThatCalledExit());
		}

		/// <summary>
		/// Activates the discard confirmation menu one frame after the cancel press and gives its
		/// default option focus.
		/// </summary>
		private IEnumerator waitOneFrameToShowSoftwareExitMenu()
		{
			yield return null;
			CancelExitMenu.SetActive(true);
			EquipTabState = EquipTabState.ExitMenu;
			CancelExitInitialSelected.Select();
			CancelExitInitialSelected.animator.SetTrigger("Highlighted");
			StartCoroutine(WaitForFrameToSelectAThing(CancelExitInitialSelected));
		}

		public void CancelInstallingSoftwareAndCloseMenu()
		{
			// Restores every deck preset's guids and order from the snapshot, undoing presets
			// already committed by FinishEditingPreset, and restores the active index.
			var deck = SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck;
			for (int i = 0; i < originalSoftwarePresets.Count; i++)
			{
				deck.SoftwarePresets[i].SoftwareGuids.Clear();
				deck.SoftwarePresets[i].SoftwareGuids.AddRange(originalSoftwarePresets[i].SoftwareGuids);
				deck.SoftwarePresets[i].SoftwareOrder = originalSoftwarePresets[i].SoftwareOrder;
			}
			deck.CurrentActivePresetIndex = originalActivePresetIndex;

			// Reports no change in the hide event, then hides the tab and closes the game menu
			// content when a manager is present.
			Raise(new HideSoftwareInstallPanelEvent(false));
			gameObject.SetActive(false);
			if (GameMenuGuiManager != null)
			{
				GameMenuGuiManager.HideOptionContent();
			}

		}

		/// <summary>
		/// Sorts a new list and then sets each item's sibling index to its sorted position, which
		/// drives the layout. Ties break by name, and in Alphabetical by higher mana first.
		/// </summary>
		public void OrderListOfSoftware(List<CurrentSoftwareSelectable> softwareSelectableList, SoftwareOrder softwareOrder)
		{
			switch (softwareOrder)
			{
				case SoftwareOrder.Alphabetical:
					softwareSelectableList = softwareSelectableList.OrderBy(i => i.Software.SoftwareName).ThenByDescending(i => i.Software.ManaCost).ToList();
					break;
				case SoftwareOrder.ManaCostAscending:
					softwareSelectableList = softwareSelectableList.OrderBy(i => i.Software.ManaCost).ThenBy(i => i.Software.SoftwareName).ToList();
					break;
				case SoftwareOrder.ManaCostDescending:
					softwareSelectableList = softwareSelectableList.OrderByDescending(i => i.Software.ManaCost).ThenBy(i => i.Software.SoftwareName).ToList();
					break;
				case SoftwareOrder.Type:
					softwareSelectableList = softwareSelectableList.OrderBy(i => i.Software.SoftwareType).ThenBy(i => i.Software.SoftwareName).ThenByDescending(i => i.Software.ManaCost).ToList();
					break;
			}

			// Reassigning the parameter leaves the caller's list untouched; only these sibling
			// index changes affect the UI.
			for (int i = 0; i < softwareSelectableList.Count; i++)
			{
				softwareSelectableList[i].gameObject.transform.SetSiblingIndex(i);
			}
		}
	}
}
