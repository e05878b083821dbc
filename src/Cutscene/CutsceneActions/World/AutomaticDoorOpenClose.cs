/*
 * Drives a door open or closed according to AutomaticDoorDirection, then polls the door each frame
 * and reports Complete once it is neither Opening nor Closing; cancelling stops the polling and
 * forces a moving door to its end state.
 */
using System.Collections;
using Code.Game.Behaviours;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.World
{
    public class AutomaticDoorOpenClose : BaseCutsceneAction
    {
        public AutomaticDoorBehaviour AutomaticDoorBehaviour;
        public bool PlaySfx = true;

        public AutomaticDoorDirection AutomaticDoorDirection;
        private Coroutine waitCoroutine;

        public override void PerformAction()
        {
            if (AutomaticDoorDirection == AutomaticDoorDirection.Open)
            {
                AutomaticDoorBehaviour.OpenDoors(true, PlaySfx);
            }
            else
            {
                AutomaticDoorBehaviour.CloseDoors(true, PlaySfx);
            }

            // Kept so CancelAction can stop this exact polling coroutine.
            waitCoroutine = StartCoroutine(wait());
        }

        private IEnumerator wait()
        {
            // StartCoroutine runs this loop at once up to its first yield, so a door already
            // settled completes inside PerformAction without waiting a frame.
            while (AutomaticDoorBehaviour.AutomaticDoorState == AutomaticDoorState.Opening ||
                   AutomaticDoorBehaviour.AutomaticDoorState == AutomaticDoorState.Closing)
            {
                yield return null;
            }

            Complete = true;
        }

        public override void CancelAction()
        {
            if (waitCoroutine != null)
            {
                StopCoroutine(waitCoroutine);
            }

            // A door caught mid-move is snapped to the state it was heading for; a settled door is
            // left alone.
            if (AutomaticDoorBehaviour.AutomaticDoorState == AutomaticDoorState.Opening)
            {
                AutomaticDoorBehaviour.InstantOpen();
            }
            else if (AutomaticDoorBehaviour.AutomaticDoorState == AutomaticDoorState.Closing)
            {
                AutomaticDoorBehaviour.InstantClose();
            }
        }
    }
}
