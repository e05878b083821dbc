/*
 * Marks each target as scanned, shows its status icons and spawns an effect. It then polls every
 * frame until all tracked damage effects are done and no target is still taking damage. After that
 * it raises the damage-end event, waits a second, hides the icons and finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Game.Battle.Behaviours;
using Code.Game.Battle.Actions.EnemyAI;
using Code.Events.EventTypes.Battle;
using Code.Game.Battle.StatusEffects;
using UnityEngine;

namespace Code.Game.Battle.Actions.Software.Player
{
    public class PortScanAction : BaseAction
    {
        public override void PerformAction(List<Actor> targetActors)
        {
            base.PerformAction(targetActors);
            StartCoroutine(DoPortscan());
        }

        public IEnumerator DoPortscan()
        {
            yield return new WaitForSeconds(1f);

            foreach (Actor target in targets)
            {
                target.Scanned = true;
                target.StatusEffectIcons.Show();
                CreateActionFx(target);
            }

            // Either condition keeps the loop running, so the event is raised only once both are
            // clear.
            while (battleDamages.Where(battleDamage => !battleDamage.IsComplete).ToList().Count > 0 ||
                   targets.Where(t => t.IsTakingDamage).ToList().Count > 0)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.25f);
            
            Raise(new BattleDamageEndEvent());
            // Cleared after the event so that entries from this scan do not hold up a later wait
            // on the list.
            battleDamages.Clear();

            yield return new WaitForSeconds(1f);

            foreach (Actor target in targets)
            {
                target.StatusEffectIcons.Hide();
            }

            Finish();
        }
    }
}
