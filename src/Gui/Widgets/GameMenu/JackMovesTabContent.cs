/*
 * Lists the player's BonusSoftware in the game menu. OnTabEnable refreshes the stats panel, clears
 * the description and help prompts, activates the tab and rebuilds the rows. Each row shows the
 * localised name, a RAM cost only for software usable outside battle, an icon and, when
 * configured, a menu action component. Its Select handler shows the description, level and XP
 * progress, and its Cancel handler leaves the tab; this code adds no Submit handler to the rows.
 */
using System.Linq;
using Code.Game.Character.Equipment;
using Code.Game.Character.Equipment.Software;
using Code.Game.Battle.Rewards;
using Code.Game.Gui.Behaviours;
using Code.Game.Gui.Widgets.Battle;
using Code.Game.Gui.Widgets.Tabs;
using Code.Game.Session;
using Code.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class JackMovesTabContent : TabContent
    {
        public MenuPlayerPanel MenuPlayerPanel;
        public HelpTextContainer HelpTextContainer;
        public GameObject SoftwareScrollPanelContent;
        public GameObject SoftwareListItemPrefab;
        public Text Description;
        public Text Level;
        public Slider XpSlider;
        public Text XpText;

        public override void OnTabEnable()
        {
            // The menu state is only set when a manager is assigned; the rest of the method runs
            // either way.
            if(GameMenuGuiManager != null)
            {
                GameMenuGuiManager.GameMenuState = GameMenuState.JackMovesTab;
            }
            MenuPlayerPanel.UpdatePlayerStats(SessionManager.Instance.SessionData.PlayerCharacterSheet);
            Description.text = string.Empty;
            
            HelpTextContainer.SetAllBlank();
            
            // Activated before PopulateSoftware, because Unity refuses to start a coroutine on an
            // inactive GameObject and PopulateSoftware starts one.
            gameObject.SetActive(true);
            PopulateSoftware();
        }

        public override void OnTabDisable()
        {
            gameObject.SetActive(false);
        }

        public override void OnCancelPressed()
        {
            GameMenuGuiManager.HideOptionContent();
        }

        /// <summary>
        /// Destroys the existing rows, adds one row per entry in the player's BonusSoftware, and
        /// then starts WaitOneFrameToSelectFirstChildSelectable on the content. The old rows are
        /// only removed at the end of the frame, so they still exist while the new ones are added.
        /// </summary>
        public void PopulateSoftware()
        {
            var existingSoftware = SoftwareScrollPanelContent.GetComponentsInChildren<CurrentSoftwareSelectable>();
            for (var i = 0; i < existingSoftware.Count(); i++)
            {
                Destroy(existingSoftware[i].gameObject);
            }

            foreach (var baseSoftware in SessionManager.Instance.SessionData.PlayerCharacterSheet.BonusSoftware)
            {
                addSoftware(baseSoftware);
            }

            StartCoroutine(WaitOneFrameToSelectFirstChildSelectable(SoftwareScrollPanelContent));
        }

        private void addSoftware(BaseSoftware baseSoftware, bool selectOnCreate = false, bool updateAvailable = false)
        {
            var softwareListItem = Instantiate(SoftwareListItemPrefab);
            softwareListItem.transform.SetParent(SoftwareScrollPanelContent.transform, false);
            softwareListItem.transform.localScale = Vector3.one;

            // The prefab's GuiSounds component is removed; this row's sounds come from the
            // handlers added below.
            Destroy(softwareListItem.GetComponent<GuiSounds>());

            var currentSoftwareSelectable = softwareListItem.GetComponent<CurrentSoftwareSelectable>();
            currentSoftwareSelectable.Software = baseSoftware;
            currentSoftwareSelectable.Name.text = baseSoftware.GetLocalisedName();

            // The RAM cost is shown only for software usable outside battle; all other software
            // shows "-".
            if (baseSoftware.CanUseOutsideBattle)
            {
                currentSoftwareSelectable.RamCost.text = baseSoftware.ManaCost.ToString();
            }
            else
            {
                currentSoftwareSelectable.RamCost.text = "-";
            }

            var icons = softwareListItem.GetComponent<SoftwareSelectableIcons>();

            if (baseSoftware.GuiIconListItem != null)
            {
                icons.SoftwareIcon.sprite = baseSoftware.GuiIconListItem;
            }

            // The action component is added only when a Type is configured. That Type must derive
            // from BaseSoftwareMenuAction, or the cast throws InvalidCastException.
            if (baseSoftware.MenuActionClassType != null && baseSoftware.MenuActionClassType.Type != null)
            {
                var softwareAction = (Code.Game.Character.Equipment.Software.SoftwareMenuActions.BaseSoftwareMenuAction)softwareListItem.AddComponent(baseSoftware.MenuActionClassType.Type);
                softwareAction.Software = baseSoftware;
            }

            var eventTrigger = softwareListItem.GetComponent<EventTrigger>();
            
            var selectEntry = new EventTrigger.Entry {eventID = EventTriggerType.Select};
            selectEntry.callback.AddListener(eventData =>
            {
                AudioController.Instance.PlayGuiSfx(GuiSFX.Select);
                Description.text = baseSoftware.GetLocalisedDescription();
                Level.text = baseSoftware.SoftwareStats.Level.ToString();

                // The slider's maximum comes from Leveller.GetSoftwareTotalXPForLevel for the
                // current level, and its value is the software's raw Experience. For example, if
                // that call returns 100 and Experience is 60, the slider sits at 60 of 100 and the
                // text reads "60".
                int softwareLevelRequirement = Leveller.GetSoftwareTotalXPForLevel(baseSoftware.SoftwareStats.Level);
                XpSlider.maxValue = softwareLevelRequirement;
                XpSlider.value = baseSoftware.SoftwareStats.Experience;
                XpText.text = baseSoftware.SoftwareStats.Experience.ToString();
                
                HelpTextContainer.SetCancelText("Return to main menu");
            });
            eventTrigger.triggers.Add(selectEntry);

            // Cancel from any row plays the cancel sound and closes the tab through the manager.
            var cancelEntry = new EventTrigger.Entry {eventID = EventTriggerType.Cancel};
            cancelEntry.callback.AddListener(eventData =>
            {
                AudioController.Instance.PlayGuiSfx(GuiSFX.Cancel);
                OnCancelPressed();
            });
            eventTrigger.triggers.Add(cancelEntry);
        }
    }
}
