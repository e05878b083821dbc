/*
 * Raises a camera shake event with the configured settings, then either completes at once or waits
 * Duration seconds before setting Complete.
 */
using System.Collections;
using Code.Events.EventTypes;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Camera {
    public class CameraShakeStart : BaseCutsceneAction {
        public float Amount = 1f;
        public float Duration = 100f;
        public int Vibration = 1;
        public float Randomness = 1f;
        public bool IsFade;
        public bool WaitForShakeToFinish;

        public override void PerformAction() {
            Raise(new CameraShakeEvent(Amount, Duration, Vibration, Randomness, IsFade));

            if (WaitForShakeToFinish) {
                StartCoroutine(waitForShakeToFinish());
                return;
            }

            Complete = true;
        }

        private IEnumerator waitForShakeToFinish() {
            // Uses scaled game time, so with the default Duration of 100 the action waits 100
            // seconds. The coroutine is not stored, so nothing here stops it early.
            yield return new WaitForSeconds(Duration);
            Complete = true;
        }

    }
}
