/*
 * The AI of an enemy part that only exists to be spawned in later: an actor with it is hidden when
 * the enemy is spawned and is not counted among the living enemies. Should it ever be asked, it
 * passes its turn with a NullAction.
 */
using System.Collections.Generic;

namespace Code.Game.Battle.Actions.EnemyAI.Basic
{
    public class NullAi : BaseEnemyAi
    {
        public override BattleTurn DecideAction(Actor self, Actor player, List<Actor> allies)
        {
            var nullAction = self.GetComponent<NullAction>();
            if (nullAction == null)
            {
                nullAction = self.gameObject.AddComponent<NullAction>();
            }

            nullAction.Actor = self;
            return new BattleTurn(self, new List<Actor>(), nullAction);
        }
    }
}
