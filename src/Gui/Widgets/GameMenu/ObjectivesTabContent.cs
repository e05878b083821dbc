/*
 * Drives the game menu's objectives tab. The tab has two category buttons, primary and side
 * quests, and a list of objectives with a details panel. On enable it splits the player's
 * objectives into primary and side-quest lists, each sorted by descending Order. It fills the list
 * with the primary ones and focuses the primary button one frame later. Choosing a category
 * repopulates the list. SelectFirstObjective moves focus into the list and locks the category
 * buttons. Selecting an item fills the details panel. Cancelling from an item unlocks the buttons
 * and returns focus to the current category.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Game.Character;
using Code.Game.Gui.Behaviours;
using Code.Game.ScriptableObjects.Localisation;
using Code.Game.ScriptableObjects.Objectives;
using Code.Game.Session;
using Code.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu {
    public class ObjectivesTabContent : Tabs.TabContent {
        public MenuPlayerPanel MenuPlayerPanel;
        public Selectable PrimaryObjectivesSelectable;
        public Selectable SecondaryObjectivesSelectable;

        public GameObject AvailableObjectiveListContent;
        public Text Description;
        public Text DescriptionTitle;
        public Text ObjectiveGiver;
        public Text ObjectiveGiverLocation;
        public Text CompleteText;
        /// <summary>
        /// The default labels shown in the details panel for a finished or unfinished objective.
        /// </summary>
        public string CompleteString = "Complete";
        public string IncompleteString = "Incomplete";
        public Sprite CompleteSprite;
        public Sprite IncompleteSprite;
        public HelpTextContainer HelpTextContainer;


        public GameObject ObjectiveListItemPrefab;
        public GameObject ObjectiveListItemCompletePrefab;

        /// <summary>
        /// These lists are rebuilt from the player's objectives each time the tab is enabled.
        /// </summary>
        private List<Objective> primaryObjectives = new List<Objective>();
        private List<Objective> secondaryObjectives = new List<Objective>();


        public Material HighlightMaterial;
        public Material NormalMaterial;

        /// <summary>
        /// Records which category was last populated, so SelectFirstObjective and cancel know which
        /// category button to act on.
        /// </summary>
        private ObjectivesView objectivesView;

        /// <summary>
        /// The primary button's navigation as it was before the tab first opened, put back once there are side quests.
        /// </summary>
        private Navigation? primaryNavigationWithSecondary;

        /// <summary>
        /// Stats are refreshed and both lists are rebuilt on every enable, so objectives gained
        /// since the tab last opened appear.
        /// </summary>
        public override void OnTabEnable() {
            if (GameMenuGuiManager != null) {
                GameMenuGuiManager.GameMenuState = GameMenuState.ObjectivesTab;
            }

            MenuPlayerPanel.UpdatePlayerStats(SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet);
            gameObject.SetActive(true);

            PlayerCharacter playerCharacter = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet;
            primaryObjectives = playerCharacter.Objectives.Where(o => !o.IsSideQuest).OrderByDescending(o => o.Order).ToList();

            secondaryObjectives = playerCharacter.Objectives.Where(o => o.IsSideQuest).OrderByDescending(o => o.Order).ToList();

            // The navigation is captured only once, because later enables with no side quests
            // overwrite it with Mode.None. Capturing it again at that point would lose the
            // original links.
            if (primaryNavigationWithSecondary == null) {
                primaryNavigationWithSecondary = PrimaryObjectivesSelectable.navigation;
            }
            // With no side quests, the secondary button is disabled and the primary button gets no
            // navigation, so focus cannot move away from it.
            if (secondaryObjectives.Count == 0) {
                SecondaryObjectivesSelectable.interactable = false;
                var primaryNavigation = new Navigation {
                    mode = Navigation.Mode.None
                };
                PrimaryObjectivesSelectable.navigation = primaryNavigation;
            } else {
                SecondaryObjectivesSelectable.interactable = true;
                PrimaryObjectivesSelectable.navigation = primaryNavigationWithSecondary.Value;
            }

            PopulateObjectives( ObjectivesView.Primary );
            resetObjectiveMeta();
            // Selection is deferred one frame after the tab is activated; the coroutine yields
            // once before calling Select.
            StartCoroutine(waitOneFrameToSelectPrimarySelectable());
        }

        public override void OnTabDisable() {
            gameObject.SetActive(false);
        }

        public override void OnCancelPressed() {
            GameMenuGuiManager.HideOptionContent();
        }

        public void PopulatePrimaryObjectives() {
            PopulateObjectives(ObjectivesView.Primary);
        }

        public void PopulateSecondaryObjectives() {
            PopulateObjectives(ObjectivesView.Secondary);
        }

        /// <summary>
        /// Clears the old list items, then builds one item per objective in the chosen list.
        /// Unity's Destroy takes effect at the end of the frame, so the old items are still in the
        /// hierarchy for the rest of this one.
        /// </summary>
        private void PopulateObjectives(ObjectivesView theObjectivesView) {
            objectivesView = theObjectivesView;
            var objectiveListSelectables = AvailableObjectiveListContent.GetComponentsInChildren<Selectable>();
            foreach (var objectiveListSelectable in objectiveListSelectables) {
                Destroy(objectiveListSelectable.gameObject);
            }
            
            List<Objective> objectives = new List<Objective>();
            HelpTextContainer.SetAllBlank();
            HelpTextContainer.SetCancelText("Return to main menu");

            // Both categories use the same confirm text. Any other enum value leaves the list
            // empty.
            switch (theObjectivesView) {
                case ObjectivesView.Primary:
                    objectives = primaryObjectives;
                    HelpTextContainer.SetConfirmText("View Objective");
                    break;
                case ObjectivesView.Secondary:
                    objectives = secondaryObjectives;
                    HelpTextContainer.SetConfirmText("View Objective");
                    break;
            }

            foreach (var objective in objectives) {
                initialiseObjectiveSelectable(objective);
            }
        }

        /// <summary>
        /// The category button's animation is reset to its normal trigger one frame later. Both
        /// category buttons are then made non-interactable, so navigation stays inside the list
        /// until OnCancelObjectiveSelectable re-enables them.
        /// </summary>
        public void SelectFirstObjective() {
            switch (objectivesView) {
                case ObjectivesView.Primary:
                    StartCoroutine(waitOneFrameToSetTrigger(PrimaryObjectivesSelectable, PrimaryObjectivesSelectable.animationTriggers.normalTrigger));
                    break;
                case ObjectivesView.Secondary:
                    StartCoroutine(waitOneFrameToSetTrigger(SecondaryObjectivesSelectable, SecondaryObjectivesSelectable.animationTriggers.normalTrigger));
                    break;
            }

            PrimaryObjectivesSelectable.interactable = false;
            SecondaryObjectivesSelectable.interactable = false;

            Selectable firstObjective = AvailableObjectiveListContent.GetComponentInChildren<Selectable>();

            // An empty list means nothing is selected, and focus stays wherever it was.
            if (firstObjective != null) {
                firstObjective.Select();
            }
        }

        private void resetObjectiveMeta() {
            DescriptionTitle.text = string.Empty;
            Description.text = string.Empty;
            ObjectiveGiver.text = string.Empty;
            ObjectiveGiverLocation.text = string.Empty;
            CompleteText.text = string.Empty;
        }

        /// <summary>
        /// Completed objectives use a separate prefab. Each prefab must carry ObjectiveSelectable,
        /// TruncatableText and EventTrigger components, or the lookups below return null.
        /// </summary>
        private void initialiseObjectiveSelectable(Objective objective) {
            GameObject objectiveListItemSelectable;

            if (objective.Complete) {
                objectiveListItemSelectable = Instantiate(ObjectiveListItemCompletePrefab);
            } else {
                objectiveListItemSelectable = Instantiate(ObjectiveListItemPrefab);
            }

            ObjectiveSelectable objectiveSelectable = objectiveListItemSelectable.GetComponent<ObjectiveSelectable>();
            objectiveSelectable.Objective = objective;
            objectiveListItemSelectable.transform.SetParent(AvailableObjectiveListContent.transform);
            // SetParent keeps world position by default, which can change the item's local scale,
            // so the scale is reset to one afterwards.
            objectiveListItemSelectable.transform.localScale = Vector3.one;
            string shortDescription = SingletonMonoBehaviour<LocalisationManager>.Instance.GetStringForTypeAndId(StringType.ShortObjective, objectiveSelectable.Objective.ShortDescriptionLocalisedStringId);
            objectiveListItemSelectable.GetComponentInChildren<TruncatableText>().text = shortDescription;
            EventTrigger eventTrigger = objectiveListItemSelectable.GetComponent<EventTrigger>();
            // Select and Cancel events on each item are routed back to this class, so the details
            // panel and cancel handling need no per-item script.
            EventTrigger.Entry selectEntry = new EventTrigger.Entry {
                eventID = EventTriggerType.Select
            };
            selectEntry.callback.AddListener(OnSelectObjectiveSelectable);
            EventTrigger.Entry cancelEntry = new EventTrigger.Entry {
                eventID = EventTriggerType.Cancel
            };
            cancelEntry.callback.AddListener(OnCancelObjectiveSelectable);
            eventTrigger.triggers.Add(selectEntry);
            eventTrigger.triggers.Add(cancelEntry);
        }

        /// <summary>
        /// Reads the objective from the newly selected object and fills the title, description,
        /// giver and location through the localisation manager, each with its own string type.
        /// </summary>
        private void OnSelectObjectiveSelectable(BaseEventData baseEventData) {
            ObjectiveSelectable objectiveSelectable = baseEventData.selectedObject.GetComponent<ObjectiveSelectable>();

            DescriptionTitle.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetStringForTypeAndId(StringType.ShortObjective, objectiveSelectable.Objective.ShortDescriptionLocalisedStringId);
            Description.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetStringForTypeAndId(StringType.LongObjective, objectiveSelectable.Objective.LongDescriptionLocalisedStringId);
            ObjectiveGiver.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetStringForTypeAndId(StringType.Title, objectiveSelectable.Objective.ObjectiveGiverStringId);
            ObjectiveGiverLocation.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetStringForTypeAndId(StringType.Description, objectiveSelectable.Objective.ObjectiveGiverLocationStringId);
            // A finished objective shows CompleteString with HighlightMaterial, and an unfinished
            // one shows IncompleteString with NormalMaterial.
            if (objectiveSelectable.Objective.Complete) {
                CompleteText.material = HighlightMaterial;
                CompleteText.text = this.CompleteString;
            } else {
                CompleteText.material = NormalMaterial;
                CompleteText.text = this.IncompleteString;
            }
            
            HelpTextContainer.SetAllBlank();
            HelpTextContainer.SetCancelText("Back");
        }

        /// <summary>
        /// This reverses SelectFirstObjective. The secondary button is re-enabled only when side
        /// quests exist, matching OnTabEnable.
        /// </summary>
        private void OnCancelObjectiveSelectable(BaseEventData baseEventData) {
            PrimaryObjectivesSelectable.interactable = true;
            if (secondaryObjectives.Count > 0) {
                SecondaryObjectivesSelectable.interactable = true;                
            }

            // Focus returns to the category button for the view currently shown, and the details
            // panel is cleared.
            Selectable objectivesSelectable = objectivesView == ObjectivesView.Primary ? PrimaryObjectivesSelectable : SecondaryObjectivesSelectable;
            StartCoroutine(WaitOneFrameToSelect(objectivesSelectable));
            resetObjectiveMeta();
        }

        /// <summary>
        /// These coroutines yield null to wait one frame before acting.
        /// </summary>
        private IEnumerator waitOneFrameToSelectPrimarySelectable() {
            yield return null;
            PrimaryObjectivesSelectable.Select();
        }

        private IEnumerator waitOneFrameToSelectFirstItem() {
            yield return null;
            Selectable newItemSelectable = AvailableObjectiveListContent.GetComponentInChildren<Selectable>();
            newItemSelectable.Select();
        }

        private IEnumerator waitOneFrameToSetTrigger(Selectable selectable, string trigger) {
            yield return null;
            selectable.animator.SetTrigger(trigger);
        }
    }
}
