/*
 * Phases of a battle, numbered from 0 in declaration order; each CutsceneCheck value sits directly
 * before the phase it names, so WaitForTurnCutsceneCheck is 3 and WaitForTurn is 4.
 */
namespace Code.Game.Battle
{
    public enum BattleState
    {
        Startup,
        Intro,
        Tutorial,
        WaitForTurnCutsceneCheck,
        WaitForTurn,
        TurnQueueCutsceneCheck,
        TurnQueue,
        PlayerChooseAction,
        PlayerChooseEnemy,
        PlayerChooseSelf,
        TurnExecute,
        TurnInProgress,
        TurnEndCutsceneCheck,
        TurnEnd,
        PostTurnCutsceneCheck,
        PostTurn,
        PostTurnWait,
        WinState,
        LoseState,
        PostBattle,
        ExitMenu,
        Cutscene
    }
}
