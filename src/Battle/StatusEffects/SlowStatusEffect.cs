/*
 * Halves the speed of the actor's V and C timers while active, with a near-unbounded C-timer
 * duration.
 */
namespace Code.Game.Battle.StatusEffects
{
    public class SlowStatusEffect : BaseStatusEffect
    {
        public void Awake()
        {
            StatusEffectType = StatusEffectType.Underclock;
        }
        public override void StartStatusEffect()
        {
            TimerType = TimerType.CTimer;
            UnitsDuration = 9999;
            InitialUnitsDuration = 9999;
            Actor.VTimer.EnableSlow();
            Actor.CTimer.EnableSlow();
            Actor.StatusEffectIcons.EnableSlow();
        }
        public override void EndStatusEffect()
        {
            // Resets both multipliers to 1, clearing any haste as well.
            Actor.VTimer.DisableSlow();
            Actor.CTimer.DisableSlow();
            Actor.StatusEffectIcons.SetStatusEffectIconState(StatusEffectType, false);
        }
    }
}
