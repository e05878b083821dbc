/*
 * The three categories a shop item can belong to.
 */
namespace Code.Game.ScriptableObjects.Shop
{
    public enum ItemCategory
    {
        Item,
        Software,
        Hardware
    }
}
