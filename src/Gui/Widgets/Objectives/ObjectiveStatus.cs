/*
 * Shows new-objective banners one at a time. Each NewObjectiveEvent starts a ShowStatus coroutine,
 * which localises the objective's short description and appends it to ObjectiveQueue. Only a
 * coroutine that finds isShowingStatus false goes on to display anything. It plays Show, waits the
 * global TimeToShowObjective, plays Hide, then removes the front entry. If entries remain, it
 * waits 0.2 s and restarts itself with null, which adds nothing and displays the next queued
 * string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Events;
using Code.Events.EventTypes.Objectives;
using Code.Game.ScriptableObjects.Localisation;
using Code.Game.ScriptableObjects.Objectives;
using Code.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace Code.Game.Gui.Widgets.Objectives
{
    public class ObjectiveStatus : JMMonoBehaviour
    {
        public List<string> ObjectiveQueue = new List<string>();
        public GameObject ObjectiveStatusDisplay;
        public UnityEngine.UI.Extensions.TextPic TextPic;

        private bool isShowingStatus;

        public void Awake()
        {
            AddListener<NewObjectiveEvent>(OnNewObjectiveEvent);
            // Hidden at start, so the banner appears only once an objective is queued.
            ObjectiveStatusDisplay.SetActive(false);
        }

        private void OnNewObjectiveEvent(NewObjectiveEvent newObjectiveEvent)
        {
            StartCoroutine(ShowStatus(newObjectiveEvent.Objective));
        }

        /// <summary>
        /// Plays only the hide animation. It leaves the queue and isShowingStatus alone, so a
        /// running ShowStatus keeps its own timing and later removes its entry as usual.
        /// </summary>
        public void Hide()
        {
            StartCoroutine(HideStatus());
        }

        public IEnumerator ShowStatus(Objective objective)
        {
            if (objective != null)
            {
                var newObjective = SingletonMonoBehaviour<LocalisationManager>
                    .Instance.GetStringForTypeAndId(StringType.ShortObjective, objective.ShortDescriptionLocalisedStringId);
                ObjectiveQueue.Add(newObjective);
            }

            // Coroutines started while a banner is up only enqueue and then end; the running one
            // shows their text afterwards.
            if (!isShowingStatus)
            {
                isShowingStatus = true;

                TextPic.text = ObjectiveQueue.First();
                ObjectiveStatusDisplay.SetActive(true);
                SetAnimation("Show");
                yield return StartCoroutine(WaitForAnimation("Show"));

                var timeToShowStatus = SingletonMonoBehaviour<GameController>.Instance.GlobalValues.TimeToShowObjective;

                yield return new WaitForSeconds(timeToShowStatus);

                SetAnimation("Hide");
                yield return StartCoroutine(WaitForAnimation("Hide"));

                ObjectiveStatusDisplay.SetActive(false);

                // Removal comes after the hide, so First() at the top always matches the banner
                // being shown.
                ObjectiveQueue.RemoveAt(0);

                // The flag is cleared before the 0.2 s pause. An event arriving in the pause
                // therefore starts showing the next entry itself, and the delayed restart then
                // finds the flag set and exits, so no entry is skipped.
                isShowingStatus = false;

                if (ObjectiveQueue.Count > 0)
                {
                    yield return new WaitForSeconds(0.2f);

                    StartCoroutine(ShowStatus(null));
                }
            }
        }

        public IEnumerator HideStatus()
        {
            SetAnimation("Hide");
            yield return StartCoroutine(WaitForAnimation("Hide"));

            ObjectiveStatusDisplay.SetActive(false);
        }
    }
}
