/*
 * The decision of an enemy on its turn. It picks at random one of the actor's actions whose
 * software it can pay for with its magic (any action if none is affordable), and aims it: software
 * that targets the user's own side goes to the actor itself, or to it and its allies when the
 * software hits several targets; everything else goes to the player.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Game.Character.Equipment.Software;
using Code.Utils;
using Random = UnityEngine.Random;

namespace Code.Game.Battle.Actions.EnemyAI
{
    public class BaseEnemyAi : JMMonoBehaviour
    {
        public virtual BattleTurn DecideAction(Actor self, Actor player, List<Actor> allies)
        {
            var action = ChooseAction(self);
            return new BattleTurn(self, ChooseTargets(action, self, player, allies), action);
        }

        protected virtual BaseAction ChooseAction(Actor self)
        {
            var actions = self.Actions.Where(a => a != null).ToList();
            if (actions.Count == 0)
            {
                var nullAction = self.GetComponent<NullAction>();
                if (nullAction == null)
                {
                    nullAction = self.gameObject.AddComponent<NullAction>();
                }

                nullAction.Actor = self;
                return nullAction;
            }

            var affordableActions = actions.Where(a => a.Software == null || a.Software.ManaCost <= self.CharacterSheet.Magic).ToList();
            if (affordableActions.Count > 0)
            {
                actions = affordableActions;
            }

            return actions[Random.Range(0, actions.Count)];
        }

        protected virtual List<Actor> ChooseTargets(BaseAction action, Actor self, Actor player, List<Actor> allies)
        {
            var targets = new List<Actor>();
            if (action.Software != null && action.Software.TargetSelf)
            {
                targets.Add(self);
                if (action.Software.SelectionType == SelectionType.Multiple)
                {
                    targets.AddRange(allies);
                }
            }
            else
            {
                targets.Add(player);
            }

            return targets;
        }
    }
}
