/*
 * Halves or thirds damage taken while the actor defends. It lasts until one turn-timer unit
 * completes.
 */
using Code.Utils;
using UnityEngine;

namespace Code.Game.Battle.StatusEffects
{
    public class DefendStatusEffect : BaseStatusEffect
    {
        public override void StartStatusEffect()
        {
            StatusEffectType = StatusEffectType.Defend;
            StatusEffectApplicationType = StatusEffectApplicationType.Defending;
            TimerType = TimerType.TurnTimer;
            UnitsDuration = 1;
            
            Actor.StatusEffectIcons.SetStatusEffectIconState(StatusEffectType, true);
        }
        
        public override void EndStatusEffect()
        {
            Actor.StatusEffectIcons.SetStatusEffectIconState(StatusEffectType, false);
        }
        
        public override int GetDamageModifier(int inputValue, StatusEffectApplicationType statusEffectApplicationType, Character.Equipment.Software.SoftwareType elementalDamageType = Character.Equipment.Software.SoftwareType.Physical)
        {
            if (statusEffectApplicationType == StatusEffectApplicationType.Defending)
            {
                // Range excludes 65535, so the half reduction has about a 1000 in 65535 (roughly
                // 1.5%) chance. For example, 90 damage gives -45 rarely and -30 otherwise.
                if (Random.Range(0, 65535) < 1000)
                {
                    return (int)-System.Math.Round(inputValue / 2.0f);
                }
                else
                {
                    return (int)-System.Math.Round(inputValue / 3.0f);
                }
            }

            return 0;
        }
    }
}
