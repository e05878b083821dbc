/*
 * Lets the actor hit back whenever another living actor targets it. After each turn it queues a
 * marked attack turn aimed at the attacker.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Events;
using Code.Events.EventTypes.Gui;
using Code.Game.Battle.Actions.Software;
using Code.Utils;

namespace Code.Game.Battle.StatusEffects
{
    public class CounterAttackStatusEffect : BaseStatusEffect
    {
        public override void StartStatusEffect()
        {
            StatusEffectType = StatusEffectType.CounterAttack;
            TimerType = TimerType.TurnTimer;
            // 9999 turn-timer units, so it effectively lasts the whole battle unless removed.
            UnitsDuration = 9999;

            Actor.StatusEffectIcons.SetStatusEffectIconState(StatusEffectType, true);
        }
        public override void EndStatusEffect()
        {
            Actor.StatusEffectIcons.SetStatusEffectIconState(StatusEffectType, false);
        }

        public override void PostTurnAction(Actor turnActor, List<Actor> targetActors)
        {
            // No counter on the actor's own turns, when it was not a target, or when either side
            // is dead.
            if (turnActor != Actor && targetActors.Contains(Actor) && !Actor.IsDead() && !turnActor.IsDead())
            {
                var newTargetList = new List<Actor> {turnActor};
                // Reuses the actor's existing AttackAction component as the counter's action.
                var attackAction = Actor.GetComponent<AttackAction>();
                
                SingletonMonoBehaviour<BattleController>.Instance.QueueBattleTurn(new BattleTurn(Actor, newTargetList, attackAction, true));
                this.Raise(new TextTickerChangeEvent("Counter attack!"));
            }
        }
        
    }
}
