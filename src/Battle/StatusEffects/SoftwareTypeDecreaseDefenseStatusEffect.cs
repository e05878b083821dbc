/*
 * Raises damage the actor takes from one exact software type while it defends. Unlike the
 * damage-decrease effect, the type must match exactly.
 */
using Code.Game.Character.Equipment.Software;
using UnityEngine;

namespace Code.Game.Battle.StatusEffects
{
    public class SoftwareTypeDecreaseDefenseStatusEffect : BaseStatusEffect, ISoftwareTypeStatusEffect
    {
        public SoftwareType SoftwareType { get; set; }

        public void InitialiseStatusEffect(SoftwareType softwareType, StatusEffectType statusEffectType)
        {
            SoftwareType = softwareType;
            StatusEffectType = statusEffectType;
        }

        public override void StartStatusEffect()
        {
            StatusEffectApplicationType = StatusEffectApplicationType.Defending;
            TimerType = TimerType.TurnTimer;
            UnitsDuration = 999;
            
            Actor.StatusEffectIcons.SetStatusEffectIconState(StatusEffectType, true);
        }
        
        public override void EndStatusEffect()
        {
            Actor.StatusEffectIcons.SetStatusEffectIconState(StatusEffectType, false);
        }
        
        public override int GetDamageModifier(int inputValue, StatusEffectApplicationType statusEffectApplicationType, SoftwareType elementalDamageType = SoftwareType.Physical)
        {
            if (statusEffectApplicationType == StatusEffectApplicationType && elementalDamageType == SoftwareType)
            {
                // The result is positive. For example, 60 matching damage adds 30 rarely (about
                // 1.5%) and 20 otherwise.
                if (Random.Range(0, 65535) < 1000)
                {
                    return (int)System.Math.Round(inputValue / 2.0f);
                }
                else
                {
                    return (int)System.Math.Round(inputValue / 3.0f);
                }
            }

            return 0;
        }
        
    }
}
