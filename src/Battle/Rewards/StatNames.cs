namespace Code.Game.Battle.Rewards
{
    /// <summary>In the order of the rows of StatLeveller's table.</summary>
    public enum StatNames
    {
        HP,
        MP,
        Strength,
        Vitality,
        Magic,
        Spirit,
        Dexterity,
        Luck
    }
}
