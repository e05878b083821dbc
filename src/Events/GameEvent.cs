/*
 * Base of every game event. Listeners are found by the exact type of the event raised.
 */
namespace Code.Events
{
    public class GameEvent
    {
    }
}
