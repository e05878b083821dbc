namespace Code.Game.Input
{
    /// <summary>Each name but None is the name of a PlayerActions action.</summary>
    public enum InputKeyType
    {
        None,
        Action,
        Cancel,
        Stealth,
        Inventory,
        Left,
        Right,
        Up,
        Down
    }
}
