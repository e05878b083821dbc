/*
 * Waits WaitFor seconds in a coroutine, then logs Message and sets Complete, so a frame awaiting
 * it stalls until the delay has passed.
 */
using System.Collections;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions
{
    public class DebugWaitAction : BaseCutsceneAction
    {
        public float WaitFor = 1f;
        public string Message;

        public override void PerformAction()
        {
            StartCoroutine(wait());
        }

        private IEnumerator wait()
        {
            yield return new WaitForSeconds(WaitFor);
            Debug.Log(Message);
            Complete = true;
        }
    }
}
