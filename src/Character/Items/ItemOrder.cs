namespace Code.Game.Character.Items
{
    /// <summary>Contiguous from 0: the inventory cycles through them by value.</summary>
    public enum ItemOrder
    {
        Alphabetical,
        Type,
        Quantity
    }
}
