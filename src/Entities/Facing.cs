/*
 * Directions an actor faces. Facing's order indexes the walk and run trigger lists of PlayerEntity;
 * the names of the others make up animation triggers such as "IdleDownLeft".
 */
namespace Code.Game.Entities
{
    public enum Facing
    {
        Up,
        UpRight,
        Right,
        DownRight,
        Down,
        DownLeft,
        Left,
        UpLeft
    }

    public enum IdleFacing
    {
        DownLeft,
        DownRight,
        UpLeft,
        UpRight
    }

    public enum HorizontalFacing
    {
        Left,
        Right
    }

    public enum VerticalFacing
    {
        Up,
        Down
    }
}
