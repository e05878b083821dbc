/*
 * Fallback action that runs the base cost handling, then finishes at once with no effect.
 */
using System.Collections.Generic;

namespace Code.Game.Battle.Actions
{
    public class NullAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            Finish();
        }
    }
}
