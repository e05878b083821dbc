namespace Code.Game.Gui.Widgets.Battle
{
    /// <summary>What a number shown over an actor stands for.</summary>
    public enum ActionStatType
    {
        Damage,
        Regeneration,
        DataRegeneration
    }
}
