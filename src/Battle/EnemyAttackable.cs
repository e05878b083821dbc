/*
 * Registers an enemy with the BattleController on Start and queues its turn on request. The turn
 * is chosen by EnemyAi when one is set; otherwise it is a do-nothing turn aimed at the player.
 */
using System.Linq;
using Code.Game.Battle.Actions;
using Code.Game.Battle.Actions.EnemyAI;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Battle
{
    public class EnemyAttackable : JMMonoBehaviour
    {
        public BaseEnemyAi EnemyAi;

        public bool IsBoss = false;

        public void Start()
        {
            SingletonMonoBehaviour<BattleController>.Instance.EnemyAttackables.Add(this);
        }

        public void ChooseAction(Actor playerTarget)
        {
            var actor = GetComponent<Actor>();
            if (EnemyAi != null)
            {
                // Every living enemy except this one, passed to the AI along with the player
                // target.
                var allEnemyTargets = SingletonMonoBehaviour<BattleController>.Instance.GetAliveEnemies().Where(e => e != actor).ToList();
                var turn = EnemyAi.DecideAction(actor, playerTarget, allEnemyTargets);
                
                SingletonMonoBehaviour<BattleController>.Instance.QueueBattleTurn(turn);
            }
            else
            {
                // Adds a new NullAction component on each call without an AI.
                var nullAction = gameObject.AddComponent<NullAction>();
                nullAction.Actor = actor;
                var targetList = new System.Collections.Generic.List<Actor>();
                targetList.Add(playerTarget);
                var emptyTurn = new BattleTurn(actor, targetList, nullAction);
                SingletonMonoBehaviour<BattleController>.Instance.QueueBattleTurn(emptyTurn);
            }

        }
        
    }
}
