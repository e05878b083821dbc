/*
 * Debug list entry for one software asset, ticked when the player owns it. Submitting gives the
 * player a copy of the software, or takes every copy away again together with its place in the
 * software presets. Cancel closes the list; selecting scrolls the list to keep the entry in view.
 */
using Assets.Code.Game.Gui.Widgets;
using Code.Game.Character.Equipment.Software;
using Code.Game.Session;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Code.Game.Gui.Widgets.Debug
{
    public class SoftwareGuiToggle : GuiToggle, ISelectHandler, ISubmitHandler, ICancelHandler
    {
        public string SoftwareTitle;
        public BaseSoftware BaseSoftware;
        private DebugGuiManager debugGuiManager;

        public override void SetToggle(bool state)
        {
            ToggleState = state;
            text.text = state ? $"[x] {SoftwareTitle}" : $"[ ] {SoftwareTitle}";
        }

        public void SetBaseSoftware(DebugGuiManager debugGuiManager, BaseSoftware baseSoftware, string title)
        {
            this.debugGuiManager = debugGuiManager;
            BaseSoftware = baseSoftware;
            SoftwareTitle = title;

            SetToggle(SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck.HasSoftware(BaseSoftware));
        }

        public void OnSubmit(BaseEventData eventData)
        {
            SetToggle(!ToggleState);

            var deck = SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck;
            if (ToggleState)
            {
                deck.AvailableSoftware.Add(Object.Instantiate(BaseSoftware));
            }
            else
            {
                deck.AvailableSoftware.RemoveAll(software => software.JmGuid == BaseSoftware.JmGuid);

                foreach (var softwarePreset in deck.SoftwarePresets)
                {
                    softwarePreset.SoftwareGuids.RemoveAll(guid => guid == BaseSoftware.JmGuid);
                }
            }
        }

        public void OnCancel(BaseEventData eventData)
        {
            debugGuiManager.HideSoftware();
        }

        public void OnSelect(BaseEventData eventData)
        {
            // Used to proper scroll the list
            const int offsetBefore = 10;
            const int offsetAfter = 15;

            int siblingCount = transform.parent.transform.childCount;
            int siblingIndex = transform.GetSiblingIndex();

            ScrollRect sr = transform.parent.parent.parent.GetComponent<ScrollRect>();

            if (siblingIndex == siblingCount - 1 || siblingIndex > siblingCount - offsetAfter + offsetBefore)
            {
                sr.verticalNormalizedPosition = 0;
            }
            else if (siblingIndex > offsetBefore)
            {
                sr.verticalNormalizedPosition = 1 - 1f / (siblingCount - offsetAfter) * (siblingIndex - offsetBefore);
            }
            else
            {
                sr.verticalNormalizedPosition = 1;
            }
        }
    }
}
