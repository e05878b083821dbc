/*
 * Shows one cutscene in a debug list as a checkbox-style entry that marks that cutscene as played
 * or not played. SetCutsceneMeta must be called first. It stores the manager and the cutscene, and
 * it reads the starting state from the cutscene controller. Submitting flips the entry, and
 * marking one cutscene played also marks every earlier cutscene in its PreviousScene chain.
 * Selecting an entry scrolls the enclosing ScrollRect so the entry stays in view. Cancelling
 * closes the list through the debug manager.
 */
using System.Linq;
using Assets.Code.Game.Gui.Widgets;
using Code.Game.Cutscene;
using Code.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.Debug {
    public class CutsceneMetaGuiToggle : GuiToggle, ISelectHandler, ISubmitHandler, ICancelHandler {
        public string CutsceneMetaTitle;
        public CutsceneMeta CutsceneMeta;

        private DebugGuiManager debugGuiManager;

        /// <summary>
        /// The label text carries the state, so this must be called whenever ToggleState changes or
        /// the text will show a stale mark.
        /// </summary>
        public override void SetToggle(bool state) {
            ToggleState = state;
            text.text = state ? $"[x] {CutsceneMetaTitle}" : $"[ ] {CutsceneMetaTitle}";
        }

        public void SetCutsceneMeta(DebugGuiManager debugGuiManager, CutsceneMeta cutsceneMeta, string cutsceneMetaTitle) {
            this.debugGuiManager = debugGuiManager;
            CutsceneMeta = cutsceneMeta;
            CutsceneMetaTitle = cutsceneMetaTitle;
            if (SingletonMonoBehaviour<WorldController>.Instance.CutsceneController.HasSceneBeenPlayed(cutsceneMeta)) {
                SetToggle(true);
            } else {
                SetToggle(false);
            }
        }

        /// <summary>
        /// Marking an entry played also marks every cutscene before it, following PreviousScene
        /// until null, and ticks each sibling toggle found for them. Unmarking removes only this
        /// cutscene and leaves earlier and later ones as they are.
        /// </summary>
        public void OnSubmit(BaseEventData eventData) {
            SetToggle(!ToggleState);
            var allCutsceneMetaGuiToggles = transform.parent.GetComponentsInChildren<CutsceneMetaGuiToggle>();
            
            if (ToggleState) {
                SingletonMonoBehaviour<WorldController>.Instance.CutsceneController.AddCutsceneToCompletedCutscenes(CutsceneMeta);

                var previousMeta = CutsceneMeta.PreviousScene;
                while (previousMeta != null) {
                    SingletonMonoBehaviour<WorldController>.Instance.CutsceneController.AddCutsceneToCompletedCutscenes(previousMeta);

                    var cutsceneMetaGuiToggle = allCutsceneMetaGuiToggles.FirstOrDefault(t => t.CutsceneMeta == previousMeta);
                    if (cutsceneMetaGuiToggle != null) {
                        cutsceneMetaGuiToggle.SetToggle(true);
                    }
                    previousMeta = previousMeta.PreviousScene;
                }
            } else {
                SingletonMonoBehaviour<WorldController>.Instance.CutsceneController.RemoveCutsceneFromCompletedCutscenes(CutsceneMeta);
            }
        }

        public void OnCancel(BaseEventData eventData) {
            debugGuiManager.HideCutscenes();
        }

        /// <summary>
        /// Maps the entry's sibling index to a scroll position, where 1 is the top and 0 is the
        /// bottom. For example, with 40 entries the last one, or any index above 40 - 15 + 10 = 35,
        /// scrolls to the bottom. Index 20 gives 1 - (1/25) * (20 - 10) = 0.6. An index of 10 or
        /// less scrolls to the top.
        /// </summary>
        public void OnSelect(BaseEventData eventData) {
            var scrollToBottomThreshold = 10;
            var scrollCount = 15;

            var siblingCount = transform.parent.transform.childCount;
            var siblingIndex = transform.GetSiblingIndex();
            // This expects the toggles to sit in a content object two levels below the ScrollRect.
            var parentsParentScrollRect = transform.parent.parent.parent.GetComponent<ScrollRect>();

            if (siblingIndex == siblingCount - 1 || siblingIndex > siblingCount - scrollCount + scrollToBottomThreshold) {
                parentsParentScrollRect.verticalNormalizedPosition = 0;
            } else if (siblingIndex > scrollToBottomThreshold) {
                var scrollPosition = 1 - (1f / (siblingCount - scrollCount)) * ( siblingIndex - scrollToBottomThreshold );
                parentsParentScrollRect.verticalNormalizedPosition = scrollPosition;
            } else {
                parentsParentScrollRect.verticalNormalizedPosition = 1;
            }
        }
    }
}
