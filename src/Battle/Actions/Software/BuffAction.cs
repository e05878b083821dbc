/*
 * Plays a buff on the chosen targets through the base DoBuff coroutine, using the Heal animation,
 * and ends the action once that coroutine completes.
 */
using System.Collections;
using System.Collections.Generic;
using Code.Game.Battle.Behaviours;
using Code.Events.EventTypes.Battle;
using UnityEngine;

namespace Code.Game.Battle.Actions.Software
{
    public class BuffAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            Debug.Log("Doing a buff!");

            StartCoroutine(DoTheBuff());
        }

        IEnumerator DoTheBuff()
        {
            // Waiting on the nested coroutine keeps Finish from running before the buff has played
            // out.
            yield return StartCoroutine(DoBuff("Heal"));

            Debug.Log("Finished");
            Finish();
        }
    }
}
