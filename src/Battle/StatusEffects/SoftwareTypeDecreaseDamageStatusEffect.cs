/*
 * Reduces damage from the actor's attacks when the attack's damage type matches the effect's
 * software type. Matching is coarse. Physical matches only Physical, and any of Cyberware,
 * Electroniware and Wetware matches any other of them. InitialiseStatusEffect sets the types;
 * StartStatusEffect fixes the application type to Attacking and the duration to 999 turn-timer
 * units.
 */
using System.Linq;
using Code.Game.Character.Equipment.Software;
using UnityEngine;

namespace Code.Game.Battle.StatusEffects
{
    public class SoftwareTypeDecreaseDamageStatusEffect : BaseStatusEffect, ISoftwareTypeStatusEffect
    {
        public SoftwareType SoftwareType { get; set; }

        public void InitialiseStatusEffect(SoftwareType softwareType, StatusEffectType statusEffectType)
        {
            SoftwareType = softwareType;
            StatusEffectType = statusEffectType;
        }

        public override void StartStatusEffect()
        {
            StatusEffectApplicationType = StatusEffectApplicationType.Attacking;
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
            var sameElementType = false;
            var elementalSoftwareTypes = new[]
            {
                SoftwareType.Cyberware,
                SoftwareType.Electroniware,
                SoftwareType.Wetware
            };
            // For example, a Cyberware effect matches Wetware damage, while a Physical effect
            // against Cyberware damage matches nothing and returns 0.
            if (SoftwareType == SoftwareType.Physical && elementalDamageType == SoftwareType.Physical)
            {
                sameElementType = true;
            }
            else if(elementalSoftwareTypes.Contains(SoftwareType) && elementalSoftwareTypes.Contains(elementalDamageType)){
                sameElementType = true;
            }
            
            if (statusEffectApplicationType == StatusEffectApplicationType)
            {
                if (sameElementType) {
                    // Roughly 1.5% of the time the reduction is half, otherwise a third. For
                    // example, 90 gives -45 or -30.
                    if (Random.Range(0, 65535) < 1000) {
                        return -(int) System.Math.Round(inputValue / 2.0f);
                    } else {
                        return -(int) System.Math.Round(inputValue / 3.0f);
                    }
                }
            }

            return 0;
        }
        
    }
}
