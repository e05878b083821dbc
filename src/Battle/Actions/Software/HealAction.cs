/*
 * Heals every target, one after another. It starts with a short wind-up and the caster's Heal
 * animation. For each target it then spawns an effect, waits for that effect's animation to
 * finish, applies the magic-based amount, shows it as health text and raises a damage-end event.
 * At the end the action marks itself complete.
 */
using System.Collections;
using System.Collections.Generic;
using Code.Game.Battle.Behaviours;
using Code.Events.EventTypes.Battle;
using UnityEngine;

namespace Code.Game.Battle.Actions.Software
{
    public class HealAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            StartCoroutine(DoHealth());
        }

        public IEnumerator DoHealth()
        {
            yield return new WaitForSeconds(0.3f);
            
            Actor.SetAnimation("Heal");
            yield return StartCoroutine(Actor.WaitForAnimation("Heal"));
            Actor.SetIdle();
            
            yield return new WaitForSeconds(0.25f);

            foreach (Actor target in targets)
            {
                // The amount comes from the magic damage formula but is passed to TakeMagicHealth
                // instead of being dealt as damage.
                int damage = GetMagicDamage(target);
                BattleDamage battleDamage = CreateActionFx(target)
                    .GetComponentInChildren<BattleDamage>();
            
                Debug.Log($"{Actor.name} took {damage} health");
            
                yield return StartCoroutine(battleDamage.WaitForAnimation());

                yield return new WaitForSeconds(0.25f);

                target.TakeMagicHealth(damage);

                target.CreateHealthText(damage.ToString());

                Raise(new BattleDamageEndEvent());
            }
            
            Complete = true;
        }
    }
}
