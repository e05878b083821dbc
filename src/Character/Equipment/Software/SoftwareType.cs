namespace Code.Game.Character.Equipment.Software
{
    /// <summary>Physical is the plain kind; the others are the elemental kinds.</summary>
    public enum SoftwareType
    {
        Physical,
        Cyberware,
        Electroniware,
        Wetware
    }

    /// <summary>Contiguous from 0: the preset cycles through them by value.</summary>
    public enum SoftwareOrder
    {
        Alphabetical,
        ManaCostAscending,
        ManaCostDescending,
        Type
    }

    public enum SelectionType
    {
        Single,
        Multiple
    }
}
