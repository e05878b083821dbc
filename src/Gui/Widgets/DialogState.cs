/*
 * Names the states of a dialog, from not showing through its waits to its hide animation.
 */
namespace Code.Game.Gui.Widgets
{
    public enum DialogState
    {
        NotShowing,
        ShowAnimation,
        WaitingForTicker,
        WaitingForTimeout,
        WaitingForConfirm,
        Confirmed,
        HideAnimation
    }
}
