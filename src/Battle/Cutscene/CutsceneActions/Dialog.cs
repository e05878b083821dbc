/*
 * Cutscene action that resolves its localised title and body, fills in player name templates, and
 * raises an event carrying itself so a listener can show the dialog.
 */
using Code.Events;
using Code.Events.EventTypes.Battle.Cutscene;
using Code.Game.Attributes;
using Code.Game.ScriptableObjects.Localisation;
using Code.Utils;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game.Battle.Cutscene.CutsceneActions
{
	[CreateAssetMenu(fileName = "Dialog Action", menuName = "Jack Move/Battle Cutscene/Dialog Action")]
	public class Dialog : BaseBattleCutsceneAction
	{
		/// <summary>
		/// Filled in by PerformAction from the localised ids and hidden from the inspector.
		/// </summary>
		[HideInInspector] public string TitleText = string.Empty;
		[HideInInspector] public string BodyText = string.Empty;
		
		[LocalisedString(StringType.Title)]
		public string LocalisedTitleTextId = string.Empty;
		public string MetaFilterBody = string.Empty;
		[LocalisedString(StringType.Body, null, "MetaFilterBody")] 
		public string LocalisedBodyTextId = string.Empty;

		public bool ShowDialogPortrait = false;
		public string DialogPortraitAnimationTrigger = null;
		public bool ShowPortraitStatic = false;

		public override void PerformAction()
		{
			// An empty id leaves the current TitleText untouched rather than clearing it.
			if (LocalisedTitleTextId != string.Empty)
			{
				TitleText = LocalisationManager.Instance.ReplacePlayerNameTemplates(LocalisationManager.Instance.GetStringForTypeAndId(StringType.Title, LocalisedTitleTextId));
			}

			if (LocalisedBodyTextId != string.Empty)
			{
				BodyText = LocalisationManager.Instance.ReplacePlayerNameTemplates(LocalisationManager.Instance.GetStringForTypeAndId(StringType.Body, LocalisedBodyTextId));
			}

			// Complete is not set here, so the frame waits until something else marks this action
			// done.
			Raise(new BattleCutsceneShowDialogEvent(this));
		}

		public override void CancelAction()
		{
			base.CancelAction();
		}
	}
}
