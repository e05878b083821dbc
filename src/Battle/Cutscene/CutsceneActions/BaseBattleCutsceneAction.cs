/*
 * Base cutscene action. By default it just logs and sets Complete immediately, so a frame waiting
 * on it continues.
 */
using Code.Utils;
using UnityEngine;

namespace Code.Game.Battle.Cutscene.CutsceneActions
{
	public class BaseBattleCutsceneAction : JMScriptableObject
	{
		public bool Complete = false;

		public virtual void PerformAction()
		{
			Debug.Log(string.Format("This is a BaseCutsceneAction and does not have an action to perform", this));
			Complete = true;
		}

		public virtual void CancelAction()
		{
		}
	}
}
