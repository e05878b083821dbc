/*
 * The actor's turn gauge. On every update its increment is recomputed from the actor's dexterity
 * and the V timer's current increment. When it overfills, it raises TurnTimerFullEvent once and
 * then stays full until a TurnEndEvent for the same actor resets it. NextTurnIsCached and
 * HasTakenCachingTurn let an actor bank a turn, which is then raised immediately at the end of a
 * later turn.
 */
using Code.Events;
using Code.Events.EventTypes.Battle;
using Code.Game.Character;
using Code.Game.Character.Equipment;
using Code.Game.Character.Equipment.Software;
using UnityEngine;

namespace Code.Game.Battle
{
	public class TurnTimer : BattleTimer
	{
        public bool NextTurnIsCached;
        public bool HasTakenCachingTurn;
        private bool turnInProgress;
        private BattleTimer vTimer;
        private float normalSpeed;
		
		/// <summary>
		/// Must run before UpdateTimer. UnitSize is fixed to TURN_TIME_UNIT, and the reset is tied
		/// to this actor's TurnEndEvent.
		/// </summary>
		public void InitializeTimer(Actor actor, BattleTimer vTimer, float normalSpeed) {
            TimerType = TimerType.TurnTimer;
            this.UnitSize = TURN_TIME_UNIT;
			this.vTimer = vTimer;
			this.normalSpeed = normalSpeed;
			this.Actor = actor;
			updateIncrement();
			AddListener<TurnEndEvent>(ResetTimer);
			this.initialized = true;
		}

		protected void ResetTimer(TurnEndEvent turnEndEvent) {
			if (turnEndEvent.Actor == Actor) {
				ResetTimer();
			}
		}
		
		/// <summary>
		/// With a cached turn, the first reset marks it taken and empties the gauge. The next reset
		/// clears both flags and raises TurnTimerFullEvent at once without emptying the gauge, so
		/// the actor acts again immediately.
		/// </summary>
		public void ResetTimer() {
			
			if (NextTurnIsCached)
			{
				if (!HasTakenCachingTurn)
				{
					HasTakenCachingTurn = true;
					TimerValue = 0;
					turnInProgress = false;
				}
				else
				{
					NextTurnIsCached = false;
					HasTakenCachingTurn = false;
					this.Raise(new TurnTimerFullEvent(this.Actor));
				}
				
			}
			else
			{
				TimerValue = 0;
				turnInProgress = false;
			}
		}

		protected override void UnitComplete () {
			base.UnitComplete ();
			// Only one full event per fill; the flag is cleared only by a reset.
			if (!turnInProgress)
			{
				turnInProgress = true;
				this.Raise(new TurnTimerFullEvent(this.Actor));
			}
		}

		public override void UpdateTimer()
		{
			if (this.initialized)
			{
				this.updateIncrement();
				// Uses <= and never empties, so the gauge can pass UnitSize by up to one
				// increment. For example, with an increment of 10000 it reaches 70000 on the
				// seventh update, and the eighth calls UnitComplete.
				if (TimerValue <= UnitSize)
				{
					TimerValue += this.Increment;
				}
				else
				{
					UnitsPassed++;
					UnitComplete();
				}
			}
		}
		
		public float GetPercentComplete () {
			updateIncrement ();
			return 100.0f / UnitSize * TimerValue;
		}

		public float GetCurrentTimeTillEnd()
		{
			updateIncrement();
			int timeLeft = UnitSize - TimerValue;
			// An overfull gauge is treated as one point short, so the result stays positive.
			timeLeft = timeLeft <= 0 ? 1 : timeLeft;
			return timeLeft/(float)(this.Increment);
		}
		
		public float GetTotalWaitTime (int turnNumber = 0) {
			// Turn 1 of a cached turn has no wait.
			if (turnNumber == 1 && NextTurnIsCached)
			{
				return 0;
			}
			updateIncrement ();
			return UnitSize/(float)this.Increment;
		}
        
		private void updateIncrement () {
			int tempIncrement = 1;
			int dexFactor = 50;

			if (this.Actor.IsPlayer) {
				// The player adds a flat 50 to dexterity. For example, dexterity 30, a V increment
				// of 100 and normalSpeed 40 give (80 × 100) / 40 = 200 for the player, but 75 for
				// an enemy.
				tempIncrement = (int) System.Math.Truncate((this.Actor.StatusManager.GetDexterity()+ dexFactor) * (float)this.vTimer.Increment / this.normalSpeed);
			} else {
				tempIncrement = (int) System.Math.Truncate (this.Actor.StatusManager.GetDexterity() * (float)this.vTimer.Increment / this.normalSpeed);
			}

			// Stored raw; this timer's own IncrementMultiplier applies again when Increment is
			// read.
			this.Increment = tempIncrement;

		}

	}
}
