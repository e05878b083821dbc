namespace Code.Game.Gui
{
    /// <summary>What the battle menu is doing; Waiting is its idle state.</summary>
    public enum GuiState
    {
        Waiting,
        Attacking,
        Magic,
        BonusMove,
        Defending,
        SelectItem,
        Installing,
        Executing
    }

    /// <summary>Idle until the equip tab is first shown.</summary>
    public enum EquipTabState
    {
        Idle,
        Disabled,
        Tutorial,
        SelectingPreset,
        SelectingSoftware,
        ExitMenu
    }

    public enum GameMenuState
    {
        PlayerTab,
        EquipTab,
        HardwareTab,
        ItemsTab,
        ExecuteTab,
        JackMovesTab,
        ObjectivesTab,
        OptionsTab
    }

    /// <summary>None until a battle is won.</summary>
    public enum BattleResultsGuiState
    {
        None,
        LevelUp,
        ApplyLevelUp,
        FinishedLevellingUp,
        Finished
    }
}
