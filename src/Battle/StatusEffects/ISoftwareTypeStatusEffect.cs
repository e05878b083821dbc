/*
 * Lets a status effect be set up for a specific software type together with its own effect type.
 */
using Code.Game.Character.Equipment.Software;

namespace Code.Game.Battle.StatusEffects
{
    public interface ISoftwareTypeStatusEffect
    {
        SoftwareType SoftwareType { set; get; }

        void InitialiseStatusEffect(SoftwareType softwareType, StatusEffectType statusEffectType);
    }
}
