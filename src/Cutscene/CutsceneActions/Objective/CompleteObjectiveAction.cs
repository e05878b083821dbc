/*
 * Marks a session objective complete, finding it in the player's character sheet by its
 * short-description string id rather than by reference; with no match nothing changes, and the
 * action still reports Complete at once.
 */
using System.Linq;
using Code.Game.Session;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Objective
{
    public class CompleteObjectiveAction : BaseCutsceneAction
    {
        public ScriptableObjects.Objectives.Objective Objective;

        public override void PerformAction()
        {
            var sessionObjective = SessionManager.Instance.SessionData.PlayerCharacterSheet.Objectives.FirstOrDefault(o => o.ShortDescriptionLocalisedStringId == Objective.ShortDescriptionLocalisedStringId);
            if (sessionObjective != null)
            {
                sessionObjective.Complete = true;
            }

            Complete = true;
        }
    }
}
