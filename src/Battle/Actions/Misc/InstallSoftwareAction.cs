/*
 * The turn the player spends on changing the installed software during a battle (queued by the
 * install panel when the presets were changed). The new software is already in place, so the turn
 * only hands the player back the battle menu through BattleController.FinishInstallingSoftware and
 * completes.
 */
using System.Collections.Generic;

namespace Code.Game.Battle.Actions.Misc
{
    public class InstallSoftwareAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);

            BattleController.Instance.FinishInstallingSoftware();
            Complete = true;
        }
    }
}
