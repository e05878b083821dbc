/*
 * Names the world's modes, from loading and gameplay to battle, menus and cutscenes.
 */
namespace Code.Game
{
    public enum WorldState
    {
        Loading,
        Fade,
        Gameplay,
        DebugPanel,
        Cutscene,
        BattleInitiate,
        Battle,
        BattlePost,
        Inventory,
        Shop,
        EncounterTutorial,
        ExitMenu
    }
}
