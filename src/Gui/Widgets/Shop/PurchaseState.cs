/*
 * States of a shop purchase: choosing an amount, or one of two confirmations.
 */
namespace Code.Game.Gui.Widgets.Shop
{
    public enum PurchaseState
    {
        ChoosingAmount,
        Confirmation,
        ConfirmationLimited
    }
}
