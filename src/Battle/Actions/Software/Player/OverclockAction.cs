/*
 * Applies the Overclock status in two stages. While targets are being chosen, a temporary effect
 * is added to a selected actor and removed again if that choice is cancelled. When the action
 * runs, the caster plays IntraveneCharge and the real effect goes on each target, half a second
 * apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Code.Game.Battle.StatusEffects;

namespace Code.Game.Battle.Actions.Software.Player
{
    public class OverclockAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            StartCoroutine(DoHealth());
        }

        public IEnumerator DoHealth()
        {
            yield return new WaitForSeconds(0.5f);
            
            Actor.SetAnimation("IntraveneCharge");
            yield return StartCoroutine(Actor.WaitForAnimation("IntraveneCharge"));
            Actor.SetIdle();

            foreach (Actor target in targets)
            {
                // The pause comes before each target, so three targets add 1.5 seconds after the
                // animation.
                yield return new WaitForSeconds(0.5f);
                
                StatusEffectFactory.AddStatusEffectToActor(target, StatusEffectType.Overclock);
            }
            
            Finish();
        }

        public override void SelectActionAgainstActor(Actor actor)
        {
            StatusEffectFactory.AddTempStatusEffectToActor(actor, StatusEffectType.Overclock);
        }

        public override void CancelActionAgainstActor(Actor actor)
        {
            actor.StatusManager.RemoveTempStatusEffect(StatusEffectType.Overclock);
        }
    }
}
