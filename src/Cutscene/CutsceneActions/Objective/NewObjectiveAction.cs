/*
 * Adds an objective to the player's list unless one with the same short description id is already
 * there. It then either raises a new-objective event and completes, or runs the objective status
 * display and completes when that finishes.
 */
using System.Collections;
using System.Linq;
using Code.Events.EventTypes.Objectives;
using Code.Game.ScriptableObjects.Objectives;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Objective {
    public class NewObjectiveAction : BaseCutsceneAction {
        public Code.Game.ScriptableObjects.Objectives.Objective Objective;
        public bool WaitForObjectiveToShow;

        public override void PerformAction() {
            // Check if we already have this objective, otherwise add it
            if (SingletonMonoBehaviour<Session.SessionManager>.Instance.SessionData.PlayerCharacterSheet.Objectives
                .All(o => o.ShortDescriptionLocalisedStringId != Objective.ShortDescriptionLocalisedStringId))
            {
                SingletonMonoBehaviour<Session.SessionManager>.Instance.SessionData.PlayerCharacterSheet.Objectives.Add(Instantiate(Objective));
            }

            // The waiting path shows the status directly and does not raise NewObjectiveEvent.
            if (WaitForObjectiveToShow) {
                StartCoroutine(WaitForObjective());
                return;
            }
            
            Raise(new NewObjectiveEvent(Objective));
            Complete = true;
            return;
        }

        public IEnumerator WaitForObjective() {
            yield return StartCoroutine(SingletonMonoBehaviour<WorldController>.Instance.WorldGuiManager.ObjectiveStatus.ShowStatus(Objective));
            Complete = true;
        }
    }
}
