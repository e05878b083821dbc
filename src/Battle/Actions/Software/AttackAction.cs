/*
 * Runs a melee attack as a chain of callbacks and coroutines. The actor moves to its targets and
 * rolls to hit when it arrives. A hit deals damage and a miss plays a dodge. After damage the
 * actor walks back to its start point and then signals that the action is finished.
 */
using System.Collections;
using System.Collections.Generic;
using Code.Game.Battle.Behaviours;
using Code.Game.Battle.Actions.EnemyAI;
using Code.Events.EventTypes.Battle;
using Code.Game.Battle.StatusEffects;
using Code.Utils;
using DG.Tweening;
using UnityEngine;

namespace Code.Game.Battle.Actions.Software
{
    public class AttackAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            
            // Start the move, and attack once we arrive
            StartCoroutine(MoveToTargets(targetActors, FinishedStartMove));
        }

        /// <summary>
        /// MoveToTargets calls this when the approach move ends, so the hit roll happens only on
        /// arrival. Both branches pass the same attack and post-attack idle animation IDs.
        /// </summary>
        public void FinishedStartMove()
        {
            if (DoesPhysicalActionHit())
            {
                // Play the attack
                StartCoroutine(DoDamage("Attack", "PostAttackIdle"));
            }
            else
            {
                StartCoroutine(WaitForDodge("Attack", null, true, "PostAttackIdle"));
            }
        }

        public override IEnumerator DoDamage(string actorAnimationId = null, string idleAnimationId = null)
        {
            yield return StartCoroutine(base.DoDamage(actorAnimationId, idleAnimationId));

            // Move back!
            MoveBackToStartPoint(Finish);
        }
    }
}
