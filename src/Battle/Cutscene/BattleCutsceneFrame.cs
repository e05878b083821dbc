/*
 * Runs one step of a battle cutscene. When the current play time matches and all conditions pass,
 * it starts every action at once and waits until each reports Complete.
 */
using System.Collections;
using System.Collections.Generic;
using Code.Game.Battle.Cutscene.CutsceneActions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game.Battle.Cutscene
{
	[System.Serializable]
	public class BattleCutsceneFrame
	{
		public bool Replayable = false;
		public bool HasBeenPlayed = false;
		public BattleCutsceneFramePlayTime FramePlayTime = BattleCutsceneFramePlayTime.None;

		public List<BattleCutsceneFrameCondition> FrameConditions = new List<BattleCutsceneFrameCondition>();

		[ListDrawerSettings(AlwaysAddDefaultValue = true)]
		public List<BaseBattleCutsceneAction> CutsceneActions = new List<BaseBattleCutsceneAction>();

		/// <summary>
		/// Every condition is evaluated, even after one fails, and an empty condition list passes.
		/// A frame that has already played passes again only when Replayable is set.
		/// </summary>
		public bool IsPlayable(BattleCutsceneFramePlayTime currentPlayTime)
		{
			bool playTimeTest = currentPlayTime == FramePlayTime;
			bool playableTest = !HasBeenPlayed || Replayable;
			bool conditionTest = true;

			foreach (BattleCutsceneFrameCondition condition in FrameConditions)
			{
				conditionTest &= condition.EvaluateCondition();
			}

			return playTimeTest && playableTest && conditionTest;
		}

		public IEnumerator PlayFrameCoroutine(BattleCutsceneFramePlayTime currentPlayTime)
		{
			if (IsPlayable(currentPlayTime))
			{
				foreach (BaseBattleCutsceneAction cutsceneAction in CutsceneActions)
				{
					if (cutsceneAction != null)
					{
						// Complete is cleared before PerformAction because an action that finishes
						// at once sets it inside that call. Clearing it afterwards would leave the
						// wait below looping forever.
						cutsceneAction.Complete = false;
						cutsceneAction.PerformAction();
					}
				}

				while (!AreActionsComplete())
				{
					yield return null;
				}

				HasBeenPlayed = true;
			}
		}

		public bool AreActionsComplete()
		{
			bool complete = true;

			foreach (BaseBattleCutsceneAction cutsceneAction in CutsceneActions)
			{
				if (cutsceneAction != null)
				{
					complete &= cutsceneAction.Complete;
				}
			}

			return complete;
		}
	}
}
