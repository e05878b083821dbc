/*
 * Tests one battle value against CompareValue using equals, greater than or less than. The value
 * is a target's health, health percent or turns taken, or the battle's global turn count. The
 * target actor is found lazily and cached, and while it cannot be found every actor-based check
 * returns false.
 */
using System.Collections.Generic;
using Code.Game.Character;
using Code.Utils;

namespace Code.Game.Battle.Cutscene
{
	[System.Serializable]
	public class BattleCutsceneFrameCondition
	{
		public CharacterSheet TargetCharacterSheet;
		public CompareField CompareField;
		public Comparer Comparer;
		public float CompareValue;

		private Actor actor;

		/// <summary>
		/// A value outside these four cases returns false.
		/// </summary>
		public bool EvaluateCondition()
		{
			switch (CompareField)
			{
				case CompareField.Health:
					return evaluateHealth();
				case CompareField.HealthPercent:
					return evaluateHealthPercent();
				case CompareField.CharacterTurnsElapsed:
					return evaluateCharacterTurnsElapsed();
				case CompareField.GlobalTurnsElapsed:
					return evaluateGlobalTurnsElapsed();
			}

			return false;
		}

		private bool evaluateHealth()
		{
			bool value = false;
			if (getActor() != null)
			{
				if (Comparer == Comparer.Equals)
				{
					// Equals truncates CompareValue, so 50.9 compares against 50, while greater
					// than and less than compare against the float as is.
					value = actor.CharacterSheet.Health == (int)CompareValue;
				}
				else if (Comparer == Comparer.GreaterThan)
				{
					value = actor.CharacterSheet.Health > (int)CompareValue;
				}
				else if (Comparer == Comparer.LessThan)
				{
					value = actor.CharacterSheet.Health < (int)CompareValue;
				}
			}

			return value;
		}

		private bool evaluateHealthPercent()
		{
			bool value = false;
			if (getActor() != null)
			{
				// Example: 30 of 120 health gives 25. Equals then accepts a CompareValue within
				// 0.1, so 25.05 passes and 25.2 fails.
				float healthPercent = ((float)actor.CharacterSheet.Health / actor.CharacterSheet.HealthMax) * 100;

				if (Comparer == Comparer.Equals)
				{
					value = System.Math.Abs(healthPercent - CompareValue) < 0.1;
				}
				else if (Comparer == Comparer.GreaterThan)
				{
					value = healthPercent > CompareValue;
				}
				else if (Comparer == Comparer.LessThan)
				{
					value = healthPercent < CompareValue;
				}
			}

			return value;
		}

		private bool evaluateCharacterTurnsElapsed()
		{
			bool value = false;
			if (getActor() != null)
			{
				if (Comparer == Comparer.Equals)
				{
					value = actor.TurnsTaken == (int)CompareValue;
				}
				else if (Comparer == Comparer.GreaterThan)
				{
					value = actor.TurnsTaken > CompareValue;
				}
				else if (Comparer == Comparer.LessThan)
				{
					value = actor.TurnsTaken < CompareValue;
				}
			}

			return value;
		}

		private bool evaluateGlobalTurnsElapsed()
		{
			bool value = false;

			// Uses the battle-wide count, so no target actor is needed.
			if (Comparer == Comparer.Equals)
			{
				value = BattleController.Instance.TurnsTaken == (int)CompareValue;
			}
			else if (Comparer == Comparer.GreaterThan)
			{
				value = BattleController.Instance.TurnsTaken > CompareValue;
			}
			else if (Comparer == Comparer.LessThan)
			{
				value = BattleController.Instance.TurnsTaken < CompareValue;
			}

			return value;
		}

		/// <summary>
		/// A failed cast to PlayerCharacter throws and is swallowed, which sends the lookup to the
		/// alive enemies. They are matched by sheet name, and the first match is taken. If nothing
		/// matches, actor stays null and the lookup repeats on the next call.
		/// </summary>
		private Actor getActor()
		{
			// Lazy init as Actors weren't created when the Scriptable Object were being constructed
			if (actor == null)
			{
				PlayerCharacter playerCharacter = null;
				try
				{
					playerCharacter = (PlayerCharacter)TargetCharacterSheet;
				}
				catch
				{
					// Not player
				}

				if (playerCharacter != null)
				{
					actor = BattleController.Instance.PlayerActor;
				}
				else
				{
					List<Actor> enemies = BattleController.Instance.GetAliveEnemies();
					foreach (Actor a in enemies)
					{
						if (a.CharacterSheet.Name == TargetCharacterSheet.Name)
						{
							actor = a;
							break;
						}
					}
				}
			}

			return actor;
		}
	}
}
