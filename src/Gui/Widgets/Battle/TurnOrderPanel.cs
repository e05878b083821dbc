/*
 * Shows who acts next. Each actor's coming turns are timed from its turn timer (the time left
 * until its timer is full, then one full wait per further turn), all turns are merged in time
 * order and the first IconCount are shown as child TurnOrderIcons. The icons are handed to their
 * actors so that selecting an actor highlights its turns.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Game.Battle;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Gui.Widgets.Battle
{
    public class TurnOrderPanel : JMMonoBehaviour
    {
        public GameObject TurnOrderIconPrefab;
        public int IconCount = 8;

        public void UpdateTurnOrder(List<Actor> actors)
        {
            foreach (var turnOrderIcon in GetComponentsInChildren<TurnOrderIcon>(true))
            {
                turnOrderIcon.gameObject.SetActive(false);
                Destroy(turnOrderIcon.gameObject);
            }

            var turns = new List<KeyValuePair<float, Actor>>();
            foreach (var actor in actors)
            {
                actor.TurnOrderIcons.Clear();
                if (actor.TurnTimer == null)
                {
                    continue;
                }

                var time = actor.TurnTimer.GetCurrentTimeTillEnd();
                for (var turn = 0; turn < IconCount; turn++)
                {
                    if (turn > 0)
                    {
                        time += actor.TurnTimer.GetTotalWaitTime(turn);
                    }

                    turns.Add(new KeyValuePair<float, Actor>(time, actor));
                }
            }

            foreach (var turn in turns.OrderBy(t => t.Key).Take(IconCount))
            {
                var turnOrderIconObject = Instantiate(TurnOrderIconPrefab);
                turnOrderIconObject.transform.SetParent(transform, false);
                turnOrderIconObject.transform.localScale = Vector3.one;

                var turnOrderIcon = turnOrderIconObject.GetComponent<TurnOrderIcon>();
                turnOrderIcon.SetActor(turn.Value);
                turn.Value.TurnOrderIcons.Add(turnOrderIcon);
            }
        }
    }
}
