/*
 * Represents one tutorial screen, which shows its own objects and forces chosen UI animators into
 * Normal, Highlighted or Disabled states. Show activates the screen and its listed elements, then
 * sets triggers on the listed animators and on animators found under the three container objects;
 * Hide deactivates the screen and its elements. Before each trigger is set, every parameter on
 * that animator is reset, so a trigger left pending from earlier can't fire instead of the new
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class GuiTutorialItem : MonoBehaviour
    {
        public List<GameObject> ElementsToShow = new List<GameObject>();

        public List<Animator> ElementsToSetNormal = new List<Animator>();
        public List<Animator> ElementsToSetHighlighted = new List<Animator>();
        public List<Animator> ElementsToSetDisabled = new List<Animator>();

        public GameObject HighlightFirstChildIn;
        public GameObject SetChildrenToNormalIn;
        public GameObject SetChildrenToDisabledIn;

        public void Show()
        {
            gameObject.SetActive(true);

            ElementsToShow.ForEach(t => { t.SetActive(true); });

            SetAnimations();
            SetChildrenIn();
        }

        public void Hide()
        {
            gameObject.SetActive(false);

            ElementsToShow.ForEach(t => { t.SetActive(false); });
        }

        /// <summary>
        /// Null entries are skipped. The three lists run in the order normal, highlighted,
        /// disabled, so an animator in more than one list ends with the last trigger, because each
        /// pass clears the earlier ones.
        /// </summary>
        public void SetAnimations()
        {
            ElementsToSetNormal.ForEach(t => {
                if (t != null)
                {
                    ResetTriggers(t);
                    t.SetTrigger("Normal");
                }
            });
        
            ElementsToSetHighlighted.ForEach(t => {
                if (t != null)
                {
                    ResetTriggers(t);
                    t.SetTrigger("Highlighted");
                }
            });
        
            ElementsToSetDisabled.ForEach(t => {
                if (t != null)
                {
                    ResetTriggers(t);
                    t.SetTrigger("Disabled");
                }
            });
        }

        /// <summary>
        /// Container passes run after the list passes and in the order highlight, normal, disabled.
        /// If two containers share animators, the later pass clears the earlier trigger and wins.
        /// </summary>
        public void SetChildrenIn()
        {
            if (HighlightFirstChildIn != null)
            {
                // Only the first Animator found is highlighted, searching the container itself and
                // then its active children.
                Animator first = HighlightFirstChildIn.GetComponentInChildren<Animator>();
                if (first != null)
                {
                    ResetTriggers(first);
                    first.SetTrigger("Highlighted");
                }
            }

            if (SetChildrenToNormalIn != null)
            {
                // GetComponentsInChildren includes the container's own Animator and skips inactive
                // children.
                Animator[] normalChildren = SetChildrenToNormalIn.GetComponentsInChildren<Animator>();
                foreach (Animator a in normalChildren)
                {
                    ResetTriggers(a);
                    a.SetTrigger("Normal");
                }
            }

            if (SetChildrenToDisabledIn != null)
            {
                Animator[] disabledChildren = SetChildrenToDisabledIn.GetComponentsInChildren<Animator>();
                foreach (Animator a in disabledChildren)
                {
                    ResetTriggers(a);
                    a.SetTrigger("Disabled");
                }
            }
        }

        /// <summary>
        /// Every parameter is reset by name, whatever its type, so that only the trigger set next
        /// is pending.
        /// </summary>
        public void ResetTriggers(Animator animator)
        {
            foreach (AnimatorControllerParameter p in animator.parameters)
            {             
                animator.ResetTrigger(p.name);
            }
        }
    }
}
