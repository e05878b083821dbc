/*
 * A sliding door pair with an Animator whose "Open" and "Close" states are reached by triggers of
 * the same names. OpenDoors/CloseDoors play the animation and an optional sound; when asked to
 * wait for the animation the state stays Opening/Closing until it has finished (cutscenes wait on
 * that), otherwise it is Open/Closed at once. The Instant versions jump to the end of the
 * animation, and OpenDoorsWithDelay opens after a number of seconds (used when the player arrives
 * through a door).
 */
using System.Collections;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Behaviours
{
    public class AutomaticDoorBehaviour : JMMonoBehaviour
    {
        public const string OpenAnimation = "Open";
        public const string CloseAnimation = "Close";

        public AutomaticDoorState AutomaticDoorState = AutomaticDoorState.Closed;
        public AudioClip OpenSfx;
        public AudioClip CloseSfx;
        public AudioSource AudioSource;

        private Coroutine doorCoroutine;

        public void OpenDoors(bool waitForAnimation, bool sfx)
        {
            moveDoors(OpenAnimation, AutomaticDoorState.Opening, AutomaticDoorState.Open, waitForAnimation, sfx ? OpenSfx : null);
        }

        public void CloseDoors(bool waitForAnimation, bool sfx)
        {
            moveDoors(CloseAnimation, AutomaticDoorState.Closing, AutomaticDoorState.Closed, waitForAnimation, sfx ? CloseSfx : null);
        }

        public void OpenDoorsWithDelay(float delay, bool waitForAnimation, bool sfx)
        {
            stopDoorCoroutine();
            doorCoroutine = StartCoroutine(openDoorsAfter(delay, waitForAnimation, sfx));
        }

        public void InstantOpen()
        {
            stopDoorCoroutine();
            ResetTriggers();
            Animator.Play(OpenAnimation, 0, 1f);
            AutomaticDoorState = AutomaticDoorState.Open;
        }

        public void InstantClose()
        {
            stopDoorCoroutine();
            ResetTriggers();
            Animator.Play(CloseAnimation, 0, 1f);
            AutomaticDoorState = AutomaticDoorState.Closed;
        }

        private void moveDoors(string animation, AutomaticDoorState movingState, AutomaticDoorState endState, bool waitForAnimation, AudioClip clip)
        {
            stopDoorCoroutine();
            ResetTriggers();

            if (clip != null)
            {
                AudioController.Instance.PlaySfx(clip, AudioSource);
            }

            if (waitForAnimation)
            {
                AutomaticDoorState = movingState;
                doorCoroutine = StartCoroutine(finishMovingAfterAnimation(animation, endState));
            }
            else
            {
                SetAnimation(animation);
                AutomaticDoorState = endState;
            }
        }

        /// <summary>
        /// WaitForAnimation sets the trigger itself and returns when the state has played.
        /// </summary>
        private IEnumerator finishMovingAfterAnimation(string animation, AutomaticDoorState endState)
        {
            yield return WaitForAnimation(animation);

            AutomaticDoorState = endState;
            doorCoroutine = null;
        }

        private IEnumerator openDoorsAfter(float delay, bool waitForAnimation, bool sfx)
        {
            yield return new WaitForSeconds(delay);

            doorCoroutine = null;
            OpenDoors(waitForAnimation, sfx);
        }

        private void stopDoorCoroutine()
        {
            if (doorCoroutine != null)
            {
                StopCoroutine(doorCoroutine);
                doorCoroutine = null;
            }
        }
    }
}
