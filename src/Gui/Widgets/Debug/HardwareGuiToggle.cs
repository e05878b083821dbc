/*
 * Acts as a debug list entry that shows a checkbox-style label for one hardware item and, on
 * submit, adds a copy of that item to the session player's deck or removes it. SetBaseHardware
 * must run first: it stores the manager, item and title, and sets the initial tick from whether
 * the deck already holds the item. Selecting an entry scrolls the enclosing ScrollRect to follow
 * it, and cancel asks the manager to hide the hardware list.
 */
using Assets.Code.Game.Gui.Widgets;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Session;
using Code.Utils;
using DG.Tweening;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Code.Game.Gui.Widgets.Debug
{
    public class HardwareGuiToggle:
            GuiToggle,
            ISelectHandler,
            IEventSystemHandler,
            ISubmitHandler,
            ICancelHandler
    {
        public string            HardwareTitle;
        public BaseHardware      BaseHardware;
        private DebugGuiManager debugGuiManager;

        public override void SetToggle(bool state)
        {
            ToggleState = state;
            text.text   = state ? $"[x] {HardwareTitle}" : $"[ ] {HardwareTitle}";
        }

        public void SetBaseHardware(DebugGuiManager debugGuiManager, BaseHardware baseHardware, string title)
        {
            this.debugGuiManager = debugGuiManager;
            BaseHardware       = baseHardware;
            HardwareTitle      = title;

            if (SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck.AvailableHardware.Contains(BaseHardware))
            {
                SetToggle(true);
            }
            else
            {
                SetToggle(false);
            }
        }

        public void OnSubmit(BaseEventData eventData)
        {
            SetToggle(!ToggleState);

            if (ToggleState)
            {
                // Adds an Instantiate clone rather than the asset itself, which is why removal
                // below matches by JmGuid instead of by reference.
                SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck
                              .AvailableHardware.Add(Object.Instantiate(BaseHardware));
            }
            else
            {
                // Removes every deck entry sharing this JmGuid, so repeated adds are all cleared
                // at once.
                SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck
                              .AvailableHardware.RemoveAll(bh => bh.JmGuid == BaseHardware.JmGuid);


                // Empties any expansion slot still holding hardware with this JmGuid, so no slot
                // keeps pointing at hardware taken out of the deck.
                foreach (ExpansionSlot expansionSlot in SessionManager.Instance.SessionData.PlayerCharacterSheet.Deck.ExpansionSlots)
                {
                    if (expansionSlot.BaseHardware != null)
                    {
                        if (expansionSlot.BaseHardware.JmGuid == BaseHardware.JmGuid)
                        {
                            expansionSlot.HardwareId        = string.Empty;
                            expansionSlot.BaseHardware = null;
                        }
                    }
                }
            }
        }

        public void OnCancel(BaseEventData eventData) { debugGuiManager.HideHardware(); }

        public void OnSelect(BaseEventData eventData)
        {
            // Used to proper scroll the list
            const int offsetBefore = 10;
            const int offsetAfter  = 15;

            // Expects the parent to be the list content and its third ancestor up to hold the
            // ScrollRect.
            int siblingCount = transform.parent.transform.childCount;
            int siblingIndex = transform.GetSiblingIndex();

            ScrollRect sr = transform.parent.parent.parent.GetComponent<ScrollRect>();

            // With 40 entries, index 39 or above 35 scrolls to the bottom; index 20 gives 1 -
            // 10/25 = 0.6; index 10 or below stays at the top.
            if (siblingIndex == siblingCount - 1 || siblingIndex > siblingCount - offsetAfter + offsetBefore)
            {
                sr.verticalNormalizedPosition = 0;
            }
            else if (siblingIndex > offsetBefore)
            {
                float newVerticalPosition = 1 - 1f / (siblingCount - offsetAfter) * (siblingIndex - offsetBefore);

                sr.verticalNormalizedPosition = newVerticalPosition;
            }
            else
            {
                sr.verticalNormalizedPosition = 1;
            }
        }
    }
}
