/*
 * Runs a boss attack in which a separate brain actor animates alongside the acting arms actor,
 * then hits every target in two timed beats before applying damage. PerformAction finds the boss
 * and starts the brain animation, then runs DoDamage on a hit, or hands Finish to the dodge path
 * on a miss. Damage is rolled once per target and stored, so both beats and the health change use
 * the same numbers.
 */
using DG.Tweening;
using Code.Game.Battle.Behaviours;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Game.Battle.Actions.EnemyAI;
using Code.Events.EventTypes;
using Code.Events.EventTypes.Battle;
using UnityEngine;

namespace Code.Game.Battle.Actions.Software.EnemySoftware
{
    public class ArcologyBossDoubleAttackAction : BaseAction    
    {
        /// <summary>
        /// Kept in a field so Finish can return the brain to idle; it is still null if Finish runs
        /// before PerformAction sets it.
        /// </summary>
        private Actor brain;

        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);

            // The boss is searched under the actor's parent, so the arms actor must share a parent
            // with an ArcologyBoss.
            ArcologyBoss boss = Actor.gameObject.transform.parent.GetComponentInChildren<ArcologyBoss>();
            brain = boss.Brain;
            brain.SetAnimation("BrainDoubleAttack");

            if (DoesPhysicalActionHit())
                {
                    StartCoroutine(DoDamage("ArmsDoubleAttack"));
                }                
                else
                {
                   StartCoroutine(WaitForDodge("ArmsDoubleAttack", Finish)); 
                }
        }
        
        public override IEnumerator DoDamage(string actorAnimationId = null, string idleAnimationId = null)
        {
            // Holds one rolled value per target in targets order; the later loops index it with i,
            // so targets must not change during the coroutine.
            List<int> damages = new List<int>();

            Actor.SetAnimation(actorAnimationId);
            yield return StartCoroutine(Actor.WaitForAnimation(actorAnimationId));
            yield return new WaitForSeconds(0.3f);

            
            foreach (var target in targets)
            {
                int damage = GetDamage(target);
                damages.Add(damage);
                //add hit vfx
                CreateActionFx(target);
                // The first beat plays the hit with zero damage and keeps the rolled amount back.
                target.TakeDamage(0, IsCrit);
            }

            //lets wait for all battledamages to be finished before deciding we're really finished
            while (battleDamages.Where(battleDamage => battleDamage.IsComplete == false).ToList().Count > 0)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.1f);

            Raise(new BattleDamageEndEvent());
            Raise(new CameraShakeEndEvent());


            yield return new WaitForSeconds(0.1f);

            int i = 0;
            foreach (var target in targets)
            {
                //add hit vfx
                CreateActionFx(target);
                // The second beat passes the stored amount, e.g. a roll of 12 here is the same 12
                // subtracted below.
                target.TakeDamage(damages[i], IsCrit);
                i++;
            }

            //lets wait for all battledamages to be finished before deciding we're really finished
            while (battleDamages.Where(battleDamage => battleDamage.IsComplete == false).ToList().Count > 0)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.1f);

            Raise(new BattleDamageEndEvent());
            Raise(new CameraShakeEndEvent());
                
            yield return new WaitForSeconds(0.75f);
            
            i = 0;
            foreach (var target in targets)
            {
                // Health is decremented only after both visual beats have finished.
                target.CharacterSheet.DecrementHealth(damages[i]);
                target.CreateDamageText(damages[i].ToString(), IsCrit);
                i++;
            }

            yield return new WaitForSeconds(0.5f);
            Finish();
        }
        
        public override void Finish()
        {
            if (brain != null)
            {
                brain.SetIdle();
            }

            Actor.SetIdle();
            // Set last, after both actors are idled, so the action reads as done only once it is
            // fully reset.
            Complete = true;
        }

    }
}
