/*
 * Steps through an ordered list of tutorial screens, keeping one visible at a time. Show activates
 * the tutorial and displays the screen at the current index. ShowNextScreen hides that screen and
 * advances, setting IsComplete once the index passes the last screen. A 0.2 second timeout,
 * counted down in Update and restarted on Show and on each advance, ignores advance requests that
 * arrive too soon, so one press can't skip several screens. Reset rewinds to the first screen.
 */
using Code.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class GuiTutorial : MonoBehaviour
    {
        public List<GuiTutorialItem> TutorialScreens = new List<GuiTutorialItem>();

        private float messageTimeoutMax = 0.2f;
        private float messageTimeout = 0.2f;
        private bool isComplete;

        private int currentScreenIndex;

        public bool IsComplete
        {
            get { return isComplete; }
        }

        public void Init()
        {
            TutorialScreens.ForEach(t => { t.Hide(); });
        }

        public void Reset()
        {
            currentScreenIndex = 0;
            isComplete = false;

            TutorialScreens.ForEach(t => { t.Hide(); });
        }

        // Update is called once per frame
        public void Update()
        {
            // The timeout keeps counting below zero; only whether it is still positive matters.
            messageTimeout -= Time.deltaTime;
        }


        // Screen Show
        public void Show()
        {
            messageTimeout = messageTimeoutMax;
            gameObject.SetActive(true);
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.MenuOpen, GuiSFXPriority.Low);

            TutorialScreens.ForEach(t => { t.Hide(); });
            // currentScreenIndex must lie inside the list, so a completed tutorial needs Reset
            // before it is shown again.
            TutorialScreens[currentScreenIndex].Show();
        }

        public void Hide()
        {
            gameObject.SetActive(false);

            TutorialScreens.ForEach(t => { t.Hide(); });
        }

        public void ShowNextScreen()
        {
            if (messageTimeout > 0)
            {
                return;
            }

            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Select, GuiSFXPriority.Low);
            TutorialScreens[currentScreenIndex].Hide();

            messageTimeout = messageTimeoutMax;

            currentScreenIndex++;
            // With three screens, the third advance moves the index to 3, equal to Count, so
            // nothing is shown and the tutorial is marked complete.
            if (currentScreenIndex < TutorialScreens.Count)
            {
                TutorialScreens[currentScreenIndex].Show();
            } else
            {
                isComplete = true;
            }
        }
    }
}
