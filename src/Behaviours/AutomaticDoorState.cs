/*
 * A door stays Opening or Closing only while it waits for its animation.
 */
namespace Code.Game.Behaviours
{
    public enum AutomaticDoorState
    {
        Closed,
        Opening,
        Open,
        Closing
    }

    public enum AutomaticDoorDirection
    {
        Open,
        Close
    }
}
