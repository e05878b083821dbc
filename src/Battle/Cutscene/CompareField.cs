/*
 * Names the battle value that a cutscene frame condition compares.
 */
namespace Code.Game.Battle.Cutscene
{
    public enum CompareField
    {
        Health,
        HealthPercent,
        CharacterTurnsElapsed,
        GlobalTurnsElapsed
    }
}
