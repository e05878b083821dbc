using System;
using System.Linq;
using Code.Game.Character.Equipment.Software;
using UnityEngine;

namespace Code.Game.Battle.StatusEffects
{
	public class SoftwareTypeIncreaseDamageStatusEffect : BaseStatusEffect, ISoftwareTypeStatusEffect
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
			bool isElementalMatch = false;
			SoftwareType[] elementalSoftwareTypes = new[] { SoftwareType.Cyberware, SoftwareType.Electroniware, SoftwareType.Wetware };

			// If the softwareType is blank we match when the elementType is also blank
			// This effectively counts as an attack increase
			if (SoftwareType == SoftwareType.Physical && elementalDamageType == SoftwareType.Physical)
			{
				isElementalMatch = true;
			}
			// If this status matches cyber, electro or wet, and elemental type matches cyber, electro or wet
			// This effectively counts as an elemental increase, or a decrease for the opposite elemental increases
			else if (elementalSoftwareTypes.Contains(SoftwareType) && elementalSoftwareTypes.Contains(elementalDamageType))
			{
				isElementalMatch = true;
			}

			// If the status effect matches the kind of damage modifier we are chasing, and it has a matching elemental type, we buff the damage
			if (statusEffectApplicationType == StatusEffectApplicationType && isElementalMatch)
			{
				if (UnityEngine.Random.Range(0, 65535) < 1000)
				{
					return (int)Math.Round(inputValue / 4f);
				}
				return (int)Math.Round(inputValue / 6f);
			}

			return 0;
		}
	}
}
