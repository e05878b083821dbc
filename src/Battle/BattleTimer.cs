/*
 * A fill-up gauge that an Actor advances by calling UpdateTimer repeatedly. Each call adds
 * Increment, scaled by IncrementMultiplier, until TimerValue reaches UnitSize. The call after that
 * counts a unit, empties the gauge and raises a unit-complete event on the actor. Nothing advances
 * until InitializeTimer has run. Haste and slow both write the same multiplier.
 */
using System.Linq;
using Code.Events;
using Code.Events.EventTypes.Battle;
using Code.Game.Character;
using Code.Game.Character.Equipment;
using Code.Game.Character.Equipment.Software;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Battle
{
    public class BattleTimer : JMMonoBehaviour
    {

        public const int V_TIME_UNIT = 8192;
        public const int C_TIME_UNIT = 4096;
        public const int TURN_TIME_UNIT = 65535;

        protected bool initialized;
        
        protected Actor Actor;
        
        public TimerType TimerType;
        
        /// <summary>
        /// Raw increment as it was last set; the multiplier is applied only when Increment is read.
        /// </summary>
        private int increment;
        
        public int UnitSize;
		public int TimerValue;
		public int UnitsPassed;

        public float IncrementMultiplier = 1;
        
        public int Increment {
            // The int cast truncates after scaling. For example, 101 at slow (0.5) reads as 50,
            // and 100 at haste (2) reads as 200.
            get { return (int)(increment * IncrementMultiplier);}
            set { increment = value; }
        }

        public virtual void InitializeTimer (Actor actor, TimerType timerType, int increment,int unitSize)
        {
            this.Actor = actor;
            this.TimerType = timerType;
            this.Increment = increment;
            this.UnitSize = unitSize;
            this.initialized = true;

        }

        public float GetValueAsPercentage ()
        {
            // TimerValue is capped at UnitSize here, so the result stays within 0 to 100. For
            // example, UnitSize 4096 with TimerValue 1024 gives 25.
            return 100.0f / UnitSize * TimerValue;
        }

        protected virtual void UnitComplete ()
        {
            Actor.RaiseLocalEvent(new BattleTimerUnitCompleteEvent(TimerType, UnitsPassed));
        }

        public virtual void UpdateTimer ()
        {
            if (initialized) {
                // A full gauge is only reset on the next call. With UnitSize 4096 and Increment
                // 1000, the values run 1000, 2000, 3000, 4000, 4096, and the sixth call resets the
                // gauge and fires the event.
                if (TimerValue < UnitSize) {
                    TimerValue = Mathf.Min (TimerValue + this.Increment, UnitSize);
                } else {
                    UnitsPassed ++;
                    TimerValue = 0;
                    UnitComplete ();
				}
				
			}
				
		}
        
        public void EnableHaste ()
        {
            IncrementMultiplier = 2;
        }

        public void DisableHaste (float multiplier = 1)
        {
            // Sets the multiplier to the argument (1 unless given), whatever effect set it before.
            // The same applies to DisableSlow.
            IncrementMultiplier = multiplier;
        }
        
        public void EnableSlow ()
        {
            IncrementMultiplier = 0.5f;
        }

        public void DisableSlow (float multiplier = 1)
        {
            IncrementMultiplier = multiplier;
        }
        
    }
}
