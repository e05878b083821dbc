using Code.Game.Battle;

namespace Code.Events.EventTypes.Battle
{
    /// <summary>An actor's turn timer is full: the actor takes a turn.</summary>
    public class TurnTimerFullEvent : GameEvent
    {
        public Actor Actor;

        public TurnTimerFullEvent(Actor actor)
        {
            Actor = actor;
        }
    }

    public class TurnEndEvent : GameEvent
    {
        public Actor Actor;

        public TurnEndEvent(Actor actor)
        {
            Actor = actor;
        }
    }

    /// <summary>Raised on an actor's own bus each time one of its timers completes a unit.</summary>
    public class BattleTimerUnitCompleteEvent : GameEvent
    {
        public TimerType TimerType;
        public int UnitsPassed;

        public BattleTimerUnitCompleteEvent(TimerType timerType, int unitsPassed)
        {
            TimerType = timerType;
            UnitsPassed = unitsPassed;
        }
    }
}
