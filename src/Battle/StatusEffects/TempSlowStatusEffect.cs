/*
 * Temporary Underclock that slows both actor timers, logs its start and end, and restores each
 * timer's saved multiplier when it ends.
 */
using UnityEngine;

namespace Code.Game.Battle.StatusEffects
{
    public class TempSlowStatusEffect : BaseStatusEffect
    {
    	private float previousVTimerMultiplier;
    	private float previousCTimerMultiplier;

        public void Awake()
        {
            StatusEffectType = StatusEffectType.Underclock;
        }

        public override void StartStatusEffect()
        {
			Debug.Log("StartTempStatusEffect");
			TimerType = TimerType.CTimer;
			// Both the current and initial duration are set to 999999 units on the CTimer.
			UnitsDuration = 999999;
			InitialUnitsDuration = 999999;

			// The multipliers are captured before EnableSlow, so EndStatusEffect can pass the
			// pre-slow values back.
			previousVTimerMultiplier = Actor.VTimer.IncrementMultiplier;
			previousCTimerMultiplier = Actor.CTimer.IncrementMultiplier;
			
			Actor.VTimer.EnableSlow();
			Actor.CTimer.EnableSlow();
		}

        public override void EndStatusEffect()
        {
			Debug.Log("EndTempStatusEffect");
			Actor.VTimer.DisableSlow(previousVTimerMultiplier);
			Actor.CTimer.DisableSlow(previousCTimerMultiplier);
		}
	}
}
