/*
 * Raises the acting boss's own Vitality and Spirit and plays its BrainShake buff animation. It
 * then returns both the boss and its arm part to idle and marks the action complete.
 */
using System.Collections;
using System.Collections.Generic;
using Code.Game.Battle.Actions;
using Code.Game.Battle.Actions.EnemyAI;
using Code.Game.Battle.StatusEffects;
using Code.Events.EventTypes.Battle;
using UnityEngine;

namespace Code.Game.Battle.Actions.Software.EnemySoftware
{
    public class ArcologyBossDefenseAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            
            // Boost stats
            Actor.CharacterSheet.BaseStats.Vitality += 5;
            Actor.CharacterSheet.BaseStats.Spirit += 5;
            
            StartCoroutine(DoBuff("BrainShake"));
        }
        
        public override IEnumerator DoBuff(string actorAnimationId)
        {
            yield return StartCoroutine(base.DoBuff(actorAnimationId));
            Actor.transform.parent.GetComponentInChildren<ArcologyBoss>().Arms.SetIdle();
            Actor.SetIdle();

            Complete = true;
        }
    }
}
