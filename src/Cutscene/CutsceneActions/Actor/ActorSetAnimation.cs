/*
 * Fires an animation trigger on an actor, then either completes at once or waits for the actor's
 * WaitForAnimation coroutine to end before setting Complete. Both the outer and the nested
 * coroutine are stored so that CancelAction can stop each one; cancelling leaves Complete unset.
 */
using System.Collections;
using Code.Game.Entities;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Actor {
    public class ActorSetAnimation : BaseCutsceneAction {
        public BasicActor Actor;
        public string Trigger;
        public bool WaitForAnimationToComplete;

        private Coroutine mainCoroutine;
        private Coroutine waitForAnimationCoroutine;

        public override void PerformAction() {
            Actor.SetAnimation(Trigger);

            if (WaitForAnimationToComplete) {
                mainCoroutine = StartCoroutine(waitForAnimation());
                return;
            }

            Complete = true;
        }

        private IEnumerator waitForAnimation() {
            // Stopping the outer coroutine does not stop a nested one started with its own
            // StartCoroutine, so this handle is kept separately.
            waitForAnimationCoroutine = StartCoroutine(Actor.WaitForAnimation(Trigger));

            yield return waitForAnimationCoroutine;

            Complete = true;
        }

        public override void CancelAction() {
            if (mainCoroutine != null) {
                StopCoroutine(mainCoroutine);
            }

            if (waitForAnimationCoroutine != null) {
                StopCoroutine(waitForAnimationCoroutine);
            }
        }
    }
}
