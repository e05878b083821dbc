/*
 * Creates status effect components on an actor and registers them with its status manager, keeping
 * permanent and temporary effects in separate lookups. An effect of a type the actor already holds
 * is returned as is, with no new component and no refresh. Opposed increase and decrease effects
 * are kept exclusive by removing the opposite one before adding. Software-type effects are then
 * initialised with their software type and status type.
 */
using Code.Game.Character.Equipment.Software;
using UnityEngine;

namespace Code.Game.Battle.StatusEffects
{
	public static class StatusEffectFactory
	{
		public static BaseStatusEffect AddStatusEffectToActor(Actor actor, StatusEffectType statusEffectType)
		{
			// Returning the existing instance means repeated calls for the same type never stack
			// components.
			BaseStatusEffect statusEffect = actor.StatusManager.GetStatusEffectByType(statusEffectType);

			if (statusEffect == null)
			{
				switch (statusEffectType)
				{
					case StatusEffectType.Defend:
						statusEffect = actor.gameObject.AddComponent<DefendStatusEffect>();
						break;
					case StatusEffectType.Overclock:
						statusEffect = actor.gameObject.AddComponent<HasteStatusEffect>();
						break;
					case StatusEffectType.Underclock:
						statusEffect = actor.gameObject.AddComponent<SlowStatusEffect>();
						break;
					case StatusEffectType.CounterAttack:
						statusEffect = actor.gameObject.AddComponent<CounterAttackStatusEffect>();
						break;
					case StatusEffectType.DecreasePhysicalDefense:
						// Removing the opposite first means this factory never leaves an actor
						// with both an increase and a decrease for the same software type.
						actor.StatusManager.RemoveStatusEffect(StatusEffectType.IncreasePhysicalDefense);
						statusEffect = actor.gameObject.AddComponent<SoftwareTypeDecreaseDefenseStatusEffect>();
						(statusEffect as ISoftwareTypeStatusEffect).InitialiseStatusEffect(SoftwareType.Physical, StatusEffectType.DecreasePhysicalDefense);
						break;
					case StatusEffectType.IncreasePhysicalDefense:
						actor.StatusManager.RemoveStatusEffect(StatusEffectType.DecreasePhysicalDefense);
						statusEffect = actor.gameObject.AddComponent<SoftwareTypeIncreaseDefenseStatusEffect>();
						(statusEffect as ISoftwareTypeStatusEffect).InitialiseStatusEffect(SoftwareType.Physical, StatusEffectType.IncreasePhysicalDefense);
						break;
					case StatusEffectType.DecreaseElectroniwareDefense:
						actor.StatusManager.RemoveStatusEffect(StatusEffectType.IncreaseElectroniwareDefense);
						statusEffect = actor.gameObject.AddComponent<SoftwareTypeDecreaseDefenseStatusEffect>();
						(statusEffect as ISoftwareTypeStatusEffect).InitialiseStatusEffect(SoftwareType.Electroniware, StatusEffectType.DecreaseElectroniwareDefense);
						break;
					case StatusEffectType.IncreaseElectroniwareDefense:
						actor.StatusManager.RemoveStatusEffect(StatusEffectType.DecreaseElectroniwareDefense);
						statusEffect = actor.gameObject.AddComponent<SoftwareTypeIncreaseDefenseStatusEffect>();
						(statusEffect as ISoftwareTypeStatusEffect).InitialiseStatusEffect(SoftwareType.Electroniware, StatusEffectType.IncreaseElectroniwareDefense);
						break;
					case StatusEffectType.DecreaseCyberwareDefense:
						actor.StatusManager.RemoveStatusEffect(StatusEffectType.IncreaseCyberwareDefense);
						statusEffect = actor.gameObject.AddComponent<SoftwareTypeDecreaseDefenseStatusEffect>();
						(statusEffect as ISoftwareTypeStatusEffect).InitialiseStatusEffect(SoftwareType.Cyberware, StatusEffectType.DecreaseCyberwareDefense);
						break;
					case StatusEffectType.IncreaseCyberwareDefense:
						actor.StatusManager.RemoveStatusEffect(StatusEffectType.DecreaseCyberwareDefense);
						statusEffect = actor.gameObject.AddComponent<SoftwareTypeIncreaseDefenseStatusEffect>();
						(statusEffect as ISoftwareTypeStatusEffect).InitialiseStatusEffect(SoftwareType.Cyberware, StatusEffectType.IncreaseCyberwareDefense);
						break;
					case StatusEffectType.DecreaseWetwareDefense:
						actor.StatusManager.RemoveStatusEffect(StatusEffectType.IncreaseWetwareDefense);
						statusEffect = actor.gameObject.AddComponent<SoftwareTypeDecreaseDefenseStatusEffect>();
						(statusEffect as ISoftwareTypeStatusEffect).InitialiseStatusEffect(SoftwareType.Wetware, StatusEffectType.DecreaseWetwareDefense);
						break;
					case StatusEffectType.IncreaseWetwareDefense:
						actor.StatusManager.RemoveStatusEffect(StatusEffectType.DecreaseWetwareDefense);
						statusEffect = actor.gameObject.AddComponent<SoftwareTypeIncreaseDefenseStatusEffect>();
						(statusEffect as ISoftwareTypeStatusEffect).InitialiseStatusEffect(SoftwareType.Wetware, StatusEffectType.IncreaseWetwareDefense);
						break;
					case StatusEffectType.IncreaseAttack:
						actor.StatusManager.RemoveStatusEffect(StatusEffectType.DecreaseAttack);
						statusEffect = actor.gameObject.AddComponent<SoftwareTypeIncreaseDamageStatusEffect>();
						(statusEffect as ISoftwareTypeStatusEffect).InitialiseStatusEffect(SoftwareType.Physical, StatusEffectType.IncreaseAttack);
						break;
                }

				// Types without a case, DecreaseAttack among them, leave statusEffect null, so
				// nothing is registered and null is returned.
				if (statusEffect != null)
				{
					// Actor is set before the manager receives the effect because the effects'
					// start and end methods read Actor for timers and icons.
					statusEffect.Actor = actor;
					actor.StatusManager.AddStatusEffect(statusEffect);
				}
			}

			return statusEffect;
		}

		public static BaseStatusEffect AddTempStatusEffectToActor(Actor actor, StatusEffectType statusEffectType)
		{
			// Temporary effects are looked up and registered apart from the permanent ones above.
			BaseStatusEffect statusEffect = actor.StatusManager.GetTempStatusEffectByType(statusEffectType);

			if (statusEffect == null)
			{
				// Only Underclock and Overclock have temporary forms.
				switch (statusEffectType)
				{
					case StatusEffectType.Underclock:
						statusEffect = actor.gameObject.AddComponent<TempSlowStatusEffect>();
						break;
					case StatusEffectType.Overclock:
						statusEffect = actor.gameObject.AddComponent<TempHasteStatusEffect>();
						break;
				}

                statusEffect.Actor = actor;
                actor.StatusManager.AddTempStatusEffect(statusEffect);
			}

			return statusEffect;
		}
    }
}
