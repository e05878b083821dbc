namespace Code.Game
{
    public enum GuiSFX
    {
        Select,
        Confirm,
        Cancel,
        BattleStart,
        MenuOpen,
        MenuClose,
        Error,
        ReceiveItem,
        TextTick,
        Levelup,
        GainXp
    }

    /// <summary>Low is dropped while another GUI sound plays; High cuts it off.</summary>
    public enum GuiSFXPriority
    {
        Low,
        High
    }
}
