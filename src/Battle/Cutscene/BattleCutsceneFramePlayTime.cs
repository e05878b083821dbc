/*
 * When a battle cutscene frame plays; None is 0, an unset field's default.
 */
namespace Code.Game.Battle.Cutscene
{
    public enum BattleCutsceneFramePlayTime
    {
        None,
        WaitForTurn,
        PreTurn,
        PostTurn,
        PostTurnDeathCheck
    }
}
