/*
 * Runs a bonus melee strike. The actor approaches the targets and rolls to hit on arrival. On a
 * hit it plays Attack and deals damage through the base coroutine, then walks back and finishes. A
 * miss plays the dodge sequence instead.
 */
using System.Collections;
using System.Collections.Generic;
using Code.Game.Battle.StatusEffects;
using DG.Tweening;
using UnityEngine;

namespace Code.Game.Battle.Actions.Software.Player
{
    public class BonusAttackAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);

            // Start the move, and attack once we arrive
            StartCoroutine(MoveToTargets(targetActors, FinishedStartMove));
        }

        /// <summary>
        /// This is reached only through the MoveToTargets callback, so the hit roll happens after
        /// the approach ends.
        /// </summary>
        void FinishedStartMove()
        {
            if (DoesPhysicalActionHit())
            {
                // Play the attack
                StartCoroutine(DoDamage("Attack"));
            }
            else
            {
                StartCoroutine(WaitForDodge("Attack"));
            }
        }

        public override IEnumerator DoDamage(string actorAnimationId = null, string idleAnimationId = null)
        {
            yield return StartCoroutine(base.DoDamage(actorAnimationId));

            MoveBackToStartPoint(Finish);
        }
    }
}
