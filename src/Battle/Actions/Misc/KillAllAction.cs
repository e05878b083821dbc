/*
 * Debug move (key 5 in a development build): every target loses all its health at once, shown as
 * damage text, and the turn ends; the dead are removed at the end of the turn as usual. The action
 * lives on a throwaway object, which is destroyed when the action finishes.
 */
using System.Collections.Generic;

namespace Code.Game.Battle.Actions.Misc
{
    public class KillAllAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);

            foreach (var target in targetActors)
            {
                var health = target.CharacterSheet.Health;
                target.CharacterSheet.DecrementHealth(health);
                target.CreateDamageText(health.ToString());
            }

            Finish();
        }

        public override void Finish()
        {
            base.Finish();
            Destroy(gameObject);
        }
    }
}
