/*
 * Doubles the speed of the actor's V and C timers while active, with a near-unbounded C-timer
 * duration.
 */
namespace Code.Game.Battle.StatusEffects
{
    public class HasteStatusEffect : BaseStatusEffect
    {
        public void Awake()
        {
            // Unity runs Awake inside AddComponent, so the type is set before Start and before any
            // lookup by type.
            StatusEffectType = StatusEffectType.Overclock;
        }
        public override void StartStatusEffect()
        {
            TimerType = TimerType.CTimer;
            UnitsDuration = 9999;
            InitialUnitsDuration = 9999;
            Actor.VTimer.EnableHaste();
            Actor.CTimer.EnableHaste();
            Actor.StatusEffectIcons.EnableHaste();
        }
        public override void EndStatusEffect()
        {
            // Resets both multipliers to 1, clearing any slow as well.
            Actor.VTimer.DisableHaste();
            Actor.CTimer.DisableHaste();
            Actor.StatusEffectIcons.SetStatusEffectIconState(StatusEffectType, false);
        }
    }
}
