/*
 * Applies the Underclock status. During selection, a temporary effect previews it on an actor, and
 * cancelling removes it. When the action runs, every target plays IntraveneCharge in parallel. The
 * coroutine waits on the run info, sets the targets idle and pauses briefly, then adds the real
 * effect to each target and finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Code.Game.Battle.StatusEffects;
using Code.Utils;

namespace Code.Game.Battle.Actions.Software.Player
{
    public class UnderclockAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            StartCoroutine(DoHealth());
        }

        public IEnumerator DoHealth()
        {
            yield return new WaitForSeconds(0.5f);

            var run = new ParallelCoroutineRunInfo();
            
            foreach (Actor target in targets)
            {
                target.SetAnimation("IntraveneCharge");
                // The animations are started through RunParallelCoroutine so that all targets play
                // together instead of one after another.
                run = RunParallelCoroutine(target.WaitForAnimation("IntraveneCharge"), "WaitForAnimation-IntraveneCharge");
            }

            // Polled once per frame until Count reaches zero.
            while (run.Count > 0)
            {
                yield return null;
            }
            
            foreach (Actor target in targets)
            {
                target.SetIdle();
            }
            
            yield return new WaitForSeconds(0.25f);

            foreach (Actor target in targets)
            {
                StatusEffectFactory.AddStatusEffectToActor(target, StatusEffectType.Underclock);
            }
            
            Finish();
        }

        public override void SelectActionAgainstActor(Actor actor)
        {
            StatusEffectFactory.AddTempStatusEffectToActor(actor, StatusEffectType.Underclock);
        }

        public override void CancelActionAgainstActor(Actor actor)
        {
            actor.StatusManager.RemoveTempStatusEffect(StatusEffectType.Underclock);
        }
    }
}
