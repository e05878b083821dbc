/*
 * Keeps an index into an ordered list of tabs and has one tab selected at a time, starting with
 * index 0 in Start. SelectTab clamps any index into range. The next and previous methods step by
 * one and stop at the ends without wrapping; they re-select only when the index changed, but
 * always play the select sound.
 */
using System.Collections.Generic;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Gui.Widgets.Tabs
{
    public class TabContainer : JMMonoBehaviour
    {
        public List<Tab> Tabs = new List<Tab>();

        private int selectedIndex = 0;
        public int SelectedIndex { get { return selectedIndex; } }

        public void Start()
        {
            // Tabs must hold at least one entry, or this indexing throws.
            Tabs[selectedIndex].Select();
        }

        public void DeselectTabs()
        {
            foreach (var tab in Tabs)
            {
                tab.Deselect();
            }
        }

        public void SelectTab(int index)
        {
            // Example: with 4 tabs, SelectTab(7) selects index 3 and SelectTab(-2) selects 0.
            // Unlike the step methods, this re-selects the current tab too.
            var newIndex = Mathf.Clamp(index, 0, Tabs.Count - 1);
            selectedIndex = newIndex;
            Tabs[newIndex].Select();
        }

        public void SelectNextTab()
        {
            var index = selectedIndex + 1;
            index = Mathf.Clamp(index, 0, Tabs.Count - 1);

            if (index != selectedIndex)
            {
                selectedIndex = index;
                Tabs[selectedIndex].Select();
            }
            // Plays even at the last tab, where nothing changed.
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Select, GuiSFXPriority.Low);
        }

        public void SelectPreviousTab()
        {
            var index = selectedIndex - 1;
            index = Mathf.Clamp(index, 0, Tabs.Count - 1);

            if (index != selectedIndex)
            {
                selectedIndex = index;
                Tabs[selectedIndex].Select();
            }

            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Select, GuiSFXPriority.Low);
        }

        public Tab GetCurrentTab()
        {
            return Tabs[selectedIndex];
        }
    }
}
