/*
 * Moves the actor up to its targets and rolls to hit. ShockwaveCharge plays either way: as damage
 * on a hit or as a dodge on a miss. After damage the actor returns and the action finishes.
 */
using System.Collections;
using System.Collections.Generic;
using Code.Game.Battle.StatusEffects;
using UnityEngine;

namespace Code.Game.Battle.Actions.Software.Player
{
    public class ShockwaveAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            StartCoroutine(MoveToTargets(targetActors, FinishedStartMove));
        }

        void FinishedStartMove()
        {
            if (DoesPhysicalActionHit())
            {
                // Play the attack
                StartCoroutine(DoDamage("ShockwaveCharge"));
            }
            else
            {
                StartCoroutine(WaitForDodge("ShockwaveCharge"));
            }
        }

        /// <summary>
        /// Overrides the base damage coroutine only to add the return move afterwards.
        /// </summary>
        public override IEnumerator DoDamage(string actorAnimationId = null, string idleAnimationId = null)
        {
            yield return StartCoroutine(base.DoDamage(actorAnimationId));

            MoveBackToStartPoint(Finish);
        }
    }
}
