/*
 * Starts a coroutine that sets Complete only after WaitFor seconds, holding a frame for that long;
 * by default, one second.
 */
using System.Collections;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions
{
    public class WaitAction : BaseCutsceneAction
    {
        public float WaitFor = 1f;

        public override void PerformAction()
        {
            StartCoroutine(wait());
        }

        private IEnumerator wait()
        {
            yield return new WaitForSeconds(WaitFor);
            Complete = true;
        }
    }
}
