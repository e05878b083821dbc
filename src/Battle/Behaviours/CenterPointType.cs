/*
 * Battle enums; DamageType has Normal as its sole value, 0, which is also its default.
 */
namespace Code.Game.Battle.Behaviours
{
    /// <summary>What an actor's ActorCenterPoint marks.</summary>
    public enum CenterPointType
    {
        Damage,
        Text,
        StatusEffects,
        SelectionIcon
    }

    public enum DamageType
    {
        Normal
    }
}
