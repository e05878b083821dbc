/*
 * Lists the player's available software in the game menu's execute tab and lets the player run
 * software that is usable outside battle. Enabling the tab sets the menu state, refreshes the
 * player panel, rebuilds the list from the session character sheet's deck, and blanks the
 * description and help text. Each list item is built from a prefab and given three EventTrigger
 * entries. Select fills the detail panel and help prompts, Submit runs the item's menu action
 * component when allowed, and Cancel closes the option content. The first item is selected one
 * frame after the list is rebuilt.
 */
using Code.Game.Battle.Rewards;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Game.Character.Equipment.Software.SoftwareMenuActions;
using Code.Game.Session;
using Code.Game.Gui.Behaviours;
using Code.Game.Gui.Widgets.Tabs;
using Code.Utils;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class ExecuteTabContent : TabContent
    {
        public MenuPlayerPanel MenuPlayerPanel;
        public HelpTextContainer HelpTextContainer;

        public GameObject SoftwareScrollPanelContent;
        public GameObject SoftwareListItemPrefab;

        public Text RamText;
        public Text ManaText;
        public Text Description;
        public Text Level;
        public Slider XpSlider;
        public Text XpText;

        // Setup & cleanup methods
        public override void OnTabEnable()
        {
            gameObject.SetActive(true);

            // The menu state is only recorded when a manager is assigned; the rest of the setup
            // runs either way.
            if (GameMenuGuiManager != null)
            {
                GameMenuGuiManager.GameMenuState = GameMenuState.ExecuteTab;
            }

            MenuPlayerPanel.UpdatePlayerStats(SessionManager.Instance.SessionData.PlayerCharacterSheet);
            PopulateSoftware();

            Description.text = string.Empty;
            HelpTextContainer.SetAllBlank();
        }

        public override void OnTabDisable()
        {
            gameObject.SetActive(false);
        }

        public override void OnCancelPressed()
        {
            GameMenuGuiManager.HideOptionContent();
        }

        public override void UpdateInput()
        {
        }

        public void PopulateSoftware()
        {
            // Existing items are collected first so that enabling the tab again rebuilds the list
            // instead of appending duplicate entries.
            CurrentSoftwareSelectable[] softwareSelectables = SoftwareScrollPanelContent.GetComponentsInChildren<CurrentSoftwareSelectable>();

            // Destroy is deferred until the end of the frame, so the old items stay children of
            // the scroll content for the rest of this frame.
            for (int i = 0; i < softwareSelectables.Count(); ++i)
                Destroy(softwareSelectables[i].gameObject);

            foreach (var software in SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck.AvailableSoftware)
            {
                addSoftware(software);
            }

            // Selecting immediately could pick one of the old items still awaiting destruction, so
            // selection waits a frame.
            StartCoroutine(waitOneFrameToSelectFirstItem());
        }

        private IEnumerator waitOneFrameToSelectFirstItem()
        {
            yield return null;
            // GetComponentInChildren returns the first active Selectable under the content, which
            // is the first software added; with an empty deck nothing is selected.
            Selectable selectable = SoftwareScrollPanelContent.GetComponentInChildren<Selectable>();
            if (selectable != null)
            {
                selectable.Select();
            }
        }

        private void addSoftware(BaseSoftware baseSoftware, bool selectOnCreate = false, bool updateAvailable = false)
        {
            GameObject go = Instantiate(SoftwareListItemPrefab);
            // Passing false keeps the prefab's local layout relative to the scroll content rather
            // than preserving its world position.
            go.transform.SetParent(SoftwareScrollPanelContent.transform, false);
            go.transform.localScale = Vector3.one;
            // The item's select, submit and cancel sounds are played by the trigger callbacks
            // below instead of by this component.
            Destroy(go.GetComponent<GuiSounds>());
            CurrentSoftwareSelectable selectable = go.GetComponent<CurrentSoftwareSelectable>();
            selectable.Software = baseSoftware;
            selectable.Name.text = baseSoftware.GetLocalisedName();

            // Hide the cost of software that can't be used outside battle
            if (baseSoftware.CanUseOutsideBattle)
            {
                selectable.RamCost.text = baseSoftware.ManaCost.ToString();
            }
            else
            {
                selectable.RamCost.text = "-";
            }

            SoftwareSelectableIcons icons = go.GetComponent<SoftwareSelectableIcons>();
            // The prefab's icon and material stay in place unless the software supplies its own; a
            // material is only applied together with a sprite.
            if (baseSoftware.GuiIconListItem != null)
            {
                icons.SoftwareIcon.sprite = baseSoftware.GuiIconListItem;

                if (baseSoftware.GuiIconMaterial != null)
                {
                    icons.SoftwareIcon.material = baseSoftware.GuiIconMaterial;
                }
            }

            // Add the menu action

            BaseSoftwareMenuAction action = null;
            // The action class is chosen per software and attached to the item as a component at
            // runtime. Without one, action stays null and Submit always plays the error sound.
            if (baseSoftware.MenuActionClassType != null && baseSoftware.MenuActionClassType.Type != null)
            {
                action = (BaseSoftwareMenuAction)go.AddComponent(baseSoftware.MenuActionClassType.Type);
                action.Software = baseSoftware;
            }

            // The prefab must carry an EventTrigger; the three entries below are added to it once
            // for each item created.
            EventTrigger trigger = go.GetComponent<EventTrigger>();
            EventTrigger.Entry submitEntry = new EventTrigger.Entry();
            submitEntry.eventID = EventTriggerType.Submit;
            // Each lambda captures this item's baseSoftware and action, so every list entry acts
            // on its own software.
            submitEntry.callback.AddListener(eventData => {
                // All three checks must pass, and the action decides through CanApplyAction
                // whether it can run now. Otherwise only the error sound plays.
                if (baseSoftware.CanUseOutsideBattle && action != null && action.CanApplyAction())
                {
                    action.ApplyAction();
                    SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.MenuOpen, GuiSFXPriority.Low);
                }
                else
                {
                    SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Error, GuiSFXPriority.Low);
                }
            });
            trigger.triggers.Add(submitEntry);

            EventTrigger.Entry selectEntry = new EventTrigger.Entry();
            selectEntry.eventID = EventTriggerType.Select;
            selectEntry.callback.AddListener(eventData => {
                SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Select, GuiSFXPriority.Low);

                Description.text = baseSoftware.GetLocalisedDescription();
                RamText.text = baseSoftware.RamCost.ToString();
                ManaText.text = baseSoftware.ManaCost.ToString();

                Level.text = baseSoftware.SoftwareStats.Level.ToString();
                // The slider maximum is the Leveller total for the current level, and its value is
                // the accumulated experience. For example, a total of 300 and 120 experience
                // leaves the slider 40% full.
                int xpForNextLevel = Leveller.GetSoftwareTotalXPForLevel(baseSoftware.SoftwareStats.Level);
                XpSlider.maxValue = xpForNextLevel;
                XpSlider.value = baseSoftware.SoftwareStats.Experience;
                XpText.text = baseSoftware.SoftwareStats.Experience.ToString();

                // A confirm prompt is only offered for software the Submit handler can actually
                // run; an empty string blanks it.
                if (baseSoftware.CanUseOutsideBattle)
                {
                    HelpTextContainer.SetConfirmText(string.Format("Use {0}", baseSoftware.GetLocalisedName()));
                }
                else
                {
                    HelpTextContainer.SetConfirmText(string.Empty);
                }

                HelpTextContainer.SetCancelText("Return to main menu");
            });
            trigger.triggers.Add(selectEntry);

            EventTrigger.Entry cancelEntry = new EventTrigger.Entry();
            cancelEntry.eventID = EventTriggerType.Cancel;
            cancelEntry.callback.AddListener(eventData => {
                SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Cancel, GuiSFXPriority.Low);
                // This routes to OnCancelPressed, which hides the option content through the menu
                // manager.
                OnCancelPressed();
            });

            trigger.triggers.Add(cancelEntry);
        }
    }
}
