/*
 * Gives the boss a stationary attack. After the hit roll it either runs the base damage coroutine
 * with the Attack animation and then finishes, or plays a dodge with the same animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Code.Game.Battle.Actions.Software.EnemySoftware
{
    public class ArcologyBossAttackAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            if (DoesPhysicalActionHit())
            {
                StartCoroutine(DoDamage("Attack"));
            }
            else
            {
                StartCoroutine(WaitForDodge("Attack"));
            }
        }

        public override IEnumerator DoDamage(string actorAnimationId = null, string idleAnimationId = null)
        {
            // Finish waits until the whole damage coroutine has run.
            yield return StartCoroutine(base.DoDamage(actorAnimationId));
            Finish();
        }
    }
}
