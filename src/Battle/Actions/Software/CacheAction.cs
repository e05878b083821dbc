/*
 * After a fixed 1.5 second pause, gives each target the Defend status and also flags its next turn
 * as cached on its turn timer, then ends the action.
 */
using System.Collections;
using System.Collections.Generic;
using Code.Game.Battle.StatusEffects;
using UnityEngine;

namespace Code.Game.Battle.Actions.Software
{
    public class CacheAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            StartCoroutine(DoDefend());
        }

        public IEnumerator DoDefend()
        {
            yield return new WaitForSeconds(1.5f);

            foreach (Actor target in targets)
            {
                // This cache flag is the only difference from the loop in DefendAction.
                target.TurnTimer.NextTurnIsCached = true;
                StatusEffectFactory.AddStatusEffectToActor(target, StatusEffectType.Defend);
            }

            Finish();
        }
    }
}
