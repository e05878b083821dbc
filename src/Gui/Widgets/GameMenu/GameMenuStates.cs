/*
 * Plain enums for the game menu: the hardware tab's steps, the player tab's open sub-menu, which
 * objectives list is shown, and which stat an UpdatableStat shows, each numbered from 0 by
 * default.
 */
namespace Code.Game.Gui.Widgets.GameMenu
{
    public enum HardwareTabState
    {
        SelectingExpansionSlot,
        SelectingAvailableHardware,
        RamWarning,
        Tutorial
    }

    public enum PlayerTabStatus
    {
        None,
        ControlsMenu,
        ExitMenu
    }

    public enum ObjectivesView
    {
        Primary,
        Secondary
    }

    /// <summary>The stat an UpdatableStat shows.</summary>
    public enum StatType
    {
        None,
        Ram,
        Attack,
        AttackPercent,
        Defense,
        DefensePercent,
        MagicAttack,
        MagicDefense,
        MagicDefensePercent
    }
}
