/*
 * The turn the player spends on changing the installed software during a battle, queued by the
 * install panel when the presets were changed (the new software is already in place). It lives on
 * a throwaway object, as the debug KillAllAction does, so that reloading the player's actions never
 * meets it; it acts for the player, completes the turn and removes its object.
 */
using System.Collections.Generic;

namespace Code.Game.Battle.Actions.Misc
{
    public class InstallSoftwareAction : BaseAction
    {
        private void Awake()
        {
            Actor = BattleController.Instance.PlayerActor;
        }

        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
            Destroy(gameObject);
        }
    }
}
