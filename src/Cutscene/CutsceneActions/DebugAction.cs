/*
 * Logs its Message when performed and marks itself complete in the same call.
 */
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions
{
    public class DebugAction : BaseCutsceneAction
    {
        public string Message;

        public override void PerformAction()
        {
            Debug.Log(Message);
            Complete = true;
        }
    }
}
