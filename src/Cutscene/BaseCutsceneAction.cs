using Code.Utils;
using UnityEngine;

namespace Code.Game.Cutscene
{
    public class BaseCutsceneAction : JMMonoBehaviour
    {
        [HideInInspector]
        public bool Complete;

        /// <summary>
        /// Override this method to perform your action.
        /// DO NOT RETURN A TYPE! 
        /// IT IS THE IMPLEMENTERS RESPONSIBILITY TO SET Complete = false/true ON CUTSCENE ACTION
        /// </summary>
        public virtual void PerformAction()
        {
            Debug.Log($"{gameObject.name} is a BaseCutsceneAction and does not have an action to perform");
            Complete = true;
        }

        public CutsceneMeta GetCutsceneMeta()
        {
            var cutsceneData = GetComponentInParent<CutsceneData>();
            if (cutsceneData != null)
            {
                return cutsceneData.CutsceneMeta;
            }

            return null;
        }

        public CutsceneData GetCutsceneData()
        {
            var cutsceneData = GetComponentInParent<CutsceneData>();
            if (cutsceneData != null)
            {
                return cutsceneData;
            }

            return null;
        }

        public virtual void CancelAction() { }
    }
}
