/*
 * Plays the caster's IntraveneCharge animation once. It then gives each target magic-based health,
 * spawns an effect for it and finishes at once, without waiting on those effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Code.Game.Battle.StatusEffects;

namespace Code.Game.Battle.Actions.Software.Player
{
    public class IntraveneAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            StartCoroutine(DoHealth());
        }

        public IEnumerator DoHealth()
        {
            Actor.SetAnimation("IntraveneCharge");
            yield return StartCoroutine(Actor.WaitForAnimation("IntraveneCharge"));
            Actor.SetIdle();
            
            foreach (Actor target in targets)
            {
                // Unlike HealAction, health is applied as soon as the effect spawns, with no wait
                // on its animation.
                int damage = GetMagicDamage(target);

                target.TakeMagicHealth(damage);

                CreateActionFx(target);
            }
            
            Finish();
        }
    }
}
