/*
 * Three battle timer kinds, numbered 0 to 2 in this order.
 */
namespace Code.Game.Battle
{
    public enum TimerType
    {
        VTimer,
        CTimer,
        TurnTimer
    }
}
