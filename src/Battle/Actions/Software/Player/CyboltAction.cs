/*
 * Moves the actor to its targets and plays the Cyberware_Attack_01 animation. A hit deals damage
 * through the base coroutine and a miss plays the dodge. After a hit the actor returns to its
 * start point and the action finishes.
 */
using System.Collections;
using System.Collections.Generic;
using Code.Game.Battle.StatusEffects;
using UnityEngine;

namespace Code.Game.Battle.Actions.Software.Player
{
    public class CyboltAction : BaseAction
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
                StartCoroutine(DoDamage("Cyberware_Attack_01", "Idle"));
            }
            else
            {
                StartCoroutine(WaitForDodge("Cyberware_Attack_01"));
            }
        }

        public override IEnumerator DoDamage(string actorAnimationId = null, string idleAnimationId = null)
        {
            yield return StartCoroutine(base.DoDamage(actorAnimationId));

            // The return move starts only after the base damage coroutine has completed.
            MoveBackToStartPoint(Finish);
        }
    }
}
