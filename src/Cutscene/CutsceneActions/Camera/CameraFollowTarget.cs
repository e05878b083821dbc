/*
 * Points the world camera's follow at a target and can snap the camera there. It then either
 * completes at once or polls each frame until the camera reports that it has reached the target.
 * CancelAction stops the poll and snaps the camera to the target without setting Complete.
 */
using System.Collections;
using Code.Utils;
using DG.Tweening;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Camera {
    public class CameraFollowTarget : BaseCutsceneAction {
        public GameObject Target;
        public float Time = 1f;
        public bool Snap;
        public bool UseTime;
        public Ease Ease;
        public bool WaitForCameraToReachTarget = true;
        private Coroutine waitForCameraCoroutine;

        public override void PerformAction() {
            SingletonMonoBehaviour<WorldController>.Instance.CameraFollow.Follow(Target, UseTime, Time, Ease);

            if (Snap) {
                // GoToTarget is called after Follow, so it acts on the new target.
                SingletonMonoBehaviour<WorldController>.Instance.CameraFollow.GoToTarget();

            }

            if (WaitForCameraToReachTarget) {
                waitForCameraCoroutine = StartCoroutine(IsAtDestination());
                return;
            }

            Complete = true;
        }

        public IEnumerator IsAtDestination() {
            // Checked once per frame; if the camera never reports arrival, the action never
            // completes.
            while (!SingletonMonoBehaviour<WorldController>.Instance.CameraFollow.HasReachedTarget) {
                yield return null;
            }

            Complete = true;
        }

        public override void CancelAction() {
            if (waitForCameraCoroutine != null) {
                StopCoroutine(waitForCameraCoroutine);
            }

            SingletonMonoBehaviour<WorldController>.Instance.CameraFollow.GoToTarget();
        }
    }
}
