/*
 * Activates or deactivates GameObjectToAffect according to EnableDisableSetting and completes
 * immediately.
 */
using UnityEngine;

namespace Code.Game.Cutscene
{
    public class EnableDisableAction : BaseCutsceneAction
    {
        public GameObject GameObjectToAffect;
        public EnableDisableSetting EnableDisableSetting;

        public override void PerformAction()
        {
            // A missing target is skipped, yet the action still completes.
            if (GameObjectToAffect != null)
            {
                GameObjectToAffect.SetActive(EnableDisableSetting == EnableDisableSetting.Enable? true: false);
            }

            Complete = true;
        }
    }
}
