/*
 * Base component for a timed effect attached to an Actor. Start runs the subclass's
 * StartStatusEffect and then listens for the actor's timer unit-complete events. Units of the
 * effect's own TimerType are counted, and the component destroys itself once UnitsDuration is
 * reached. OnDestroy removes the effect's type from the actor's StatusManager and runs
 * EndStatusEffect. Subclasses override the empty hooks to set their type, timing and damage or
 * stat changes. Actor must be assigned before Start.
 */
using System.Collections.Generic;
using Code.Events.EventTypes.Battle;
using Code.Game.Character;
using Code.Game.Character.Equipment.Software;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Battle.StatusEffects
{
    public class BaseStatusEffect : JMMonoBehaviour
    {
        public StatusEffectType StatusEffectType;

        public StatusEffectApplicationType StatusEffectApplicationType;

        public TimerType TimerType = TimerType.CTimer;
        
        public Actor Actor;
        
        /// <summary>
        /// Zero by default; StatusManager sums these across all active effects into the stat
        /// getters.
        /// </summary>
        public BaseStats BaseStats = new BaseStats(0, 0, 0, 0, 0, 0, 0, 0);
        
        public BonusStats BonusStats = new BonusStats(0, 0, 0, 0, 0, 0, 0);
        
        /// <summary>
        /// Added to UnitsDuration by StatusManager when another effect of the same type is added.
        /// </summary>
        public int InitialUnitsDuration = 0;
        
        /// <summary>
        /// Zero or less means the effect never expires by count.
        /// </summary>
        public int UnitsDuration = 0;

        [SerializeField]
        private int currentUnitCount;

        public void Start()
        {
            StartStatusEffect();
            Debug.Log("starting status effect: " + StatusEffectType);
            Actor.AddLocalListener<BattleTimerUnitCompleteEvent>(BattleTimerUnitComplete);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Goes through the type-based removal, so matching entries in StatusEffects are
            // destroyed and dropped, not only this instance.
            Actor.StatusManager.RemoveStatusEffect(StatusEffectType);
            EndStatusEffect();
        }

        public void BattleTimerUnitComplete(BattleTimerUnitCompleteEvent battleTimerUnitCompleteEvent)
        {
            
            if (battleTimerUnitCompleteEvent.TimerType == TimerType)
            {
                currentUnitCount ++;
                // For example, with UnitsDuration 1 on the turn timer, the first turn-timer unit
                // completes the count and removes the effect. Destroy(this) removes only this
                // component, not its GameObject.
                if (UnitsDuration > 0 && currentUnitCount >= UnitsDuration) {
                    Destroy(this);
                    return;
                }
            }
            else
            {
                // Units from any other timer type run TimerUnitCompleteAction instead of being
                // counted.
                TimerUnitCompleteAction();
            }
        }

        public virtual void StartStatusEffect()
        {
            
        }

        public virtual void EndStatusEffect()
        {
            
        }

        public virtual void PerformStatusEffect()
        {
            
        }
        public virtual int ModifyNumber(int inputValue)
        {
            return inputValue;
        }

        /// <summary>
        /// Returns a signed adjustment for inputValue; the base returns 0. Subclasses compare
        /// statusEffectApplicationType against their own.
        /// </summary>
        public virtual int GetDamageModifier(int inputValue, StatusEffectApplicationType statusEffectApplicationType,
            SoftwareType elementalDamageType = SoftwareType.Physical)
        {
            return 0;
        }

        /// <summary>
        /// Receives the actor whose turn just ran and that turn's targets.
        /// </summary>
        public virtual void PostTurnAction(Actor turnActor, List<Actor> targetActors)
        {
            
        }
        
        public virtual void TimerUnitCompleteAction()
        {
            
        }
    }
}
