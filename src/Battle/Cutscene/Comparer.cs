/*
 * How a battle cutscene compares values; Equals is 0, the default.
 */
namespace Code.Game.Battle.Cutscene
{
    public enum Comparer
    {
        Equals,
        GreaterThan,
        LessThan
    }
}
