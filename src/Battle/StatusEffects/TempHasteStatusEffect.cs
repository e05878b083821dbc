/*
 * Temporary Overclock that speeds up both actor timers and remembers their previous multipliers so
 * that ending the effect restores them.
 */
using UnityEngine;

namespace Code.Game.Battle.StatusEffects
{
    public class TempHasteStatusEffect : BaseStatusEffect
	{
		private float previousVTimerMultiplier;
		private float previousCTimerMultiplier;

		/// <summary>
		/// Awake runs when AddComponent is called on an active object, so the type is already set
		/// when the factory registers this effect.
		/// </summary>
		public void Awake()
		{
			StatusEffectType = StatusEffectType.Overclock;
		}

		public override void StartStatusEffect()
		{
			TimerType = TimerType.CTimer;
			UnitsDuration = 999999;
			InitialUnitsDuration = 999999;

			previousVTimerMultiplier = Actor.VTimer.IncrementMultiplier;
			previousCTimerMultiplier = Actor.CTimer.IncrementMultiplier;

			Actor.VTimer.EnableHaste();
			Actor.CTimer.EnableHaste();
		}

		public override void EndStatusEffect()
        {
			Actor.VTimer.DisableHaste(previousVTimerMultiplier);
			Actor.CTimer.DisableHaste(previousCTimerMultiplier);
		}
	}
}
