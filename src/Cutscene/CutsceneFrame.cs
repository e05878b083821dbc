using System.Collections;
using System.Collections.Generic;
using Code.Game.Cutscene.CutsceneActions.Dialog;
using Code.Game.Gui;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Cutscene
{
    public class CutsceneFrame : JMMonoBehaviour
    {
        public List<BaseCutsceneAction> CutsceneActions = new List<BaseCutsceneAction>();

        public virtual void PlayFrame()
        {
            foreach (BaseCutsceneAction cutsceneAction in CutsceneActions)
            {
                cutsceneAction.Complete = false;
                cutsceneAction.PerformAction();
            }
        }

        public IEnumerator PlayFrameCoroutine(CutsceneData cutsceneData = null)
        {
            ShowSkipInputHelperIfNoDialog(cutsceneData);

            foreach (BaseCutsceneAction cutsceneAction in CutsceneActions)
            {
                cutsceneAction.Complete = false;
                cutsceneAction.PerformAction();
            }

            while (!AreActionsComplete())
            {
                yield return null;
            }
        }

        public bool AreActionsComplete()
        {
            bool complete = true;

            foreach (BaseCutsceneAction cutsceneAction in CutsceneActions)
            {
                complete &= cutsceneAction.Complete;
            }

            return complete;
        }

        /// <summary>
        /// Creates a new CutsceneAction attached to a child GameObject of the current GameObject.
        /// </summary>
        /// <param name="type">The Type of monobehaviour based cutscene event that will be added to the GameObject.</param>
        /// <param name="addToList">Determines if the action should be added to this gameObject's CutsceneActions</param>
        /// <returns></returns>
        public BaseCutsceneAction CreateCutsceneAction(System.Type type, bool addToList = true)
        {
            var cutsceneActionStubGameObject = new GameObject
            {
                name = System.Text.RegularExpressions.Regex.Replace(type.Name, "(\\B[A-Z]+?(?=[A-Z][^A-Z])|\\B[A-Z]+?(?=[^A-Z]))", " $1"),
            };
            var cutsceneAction = (BaseCutsceneAction)cutsceneActionStubGameObject.AddComponent(type);

            cutsceneActionStubGameObject.transform.SetParent(transform);
            cutsceneActionStubGameObject.transform.localPosition = Vector3.zero;

            if (addToList)
            {
                CutsceneActions.Add(cutsceneAction);
            }

            return cutsceneAction;
        }

        /// <summary>
        /// Creates a new CutsceneAction attached to a child GameObject of the current GameObject.
        /// </summary>
        /// <param name="addToList">Determines if the action should be added to this gameObject's CutsceneActions</param>
        /// <returns></returns>
        public BaseCutsceneAction CreateCutsceneAction(bool addToList = true)
        {
            return CreateCutsceneAction(typeof(BaseCutsceneAction), addToList);
        }

        /// <summary>
        /// Removes a cutscene action from this cutscene frame.
        /// </summary>
        /// <param name="cutsceneAction">The cutscene action to remove.</param>
        /// <param name="removeFromList">Determines if the action should be removed from this gameObject's CutsceneActions list.</param>
        public void RemoveCutsceneAction(BaseCutsceneAction cutsceneAction, bool removeFromList = true)
        {
            if (removeFromList)
            {
                CutsceneActions.Remove(cutsceneAction);
            }

            DestroyImmediate(cutsceneAction.gameObject);
        }

        private void ShowSkipInputHelperIfNoDialog(CutsceneData cutsceneData)
        {
            if (cutsceneData == null) return;

            bool hasDialog = false;
            foreach (BaseCutsceneAction baseCutsceneAction in CutsceneActions)
            {
                if (baseCutsceneAction is Dialog)
                {
                    hasDialog = true;
                }
            }

            if(cutsceneData.IsSkippable && hasDialog == false)
            {
                WorldGuiManager.Instance.WorldInputHelper.Show(false, false, false, false, true);
            }
            else
            {
                WorldGuiManager.Instance.WorldInputHelper.Hide();
            }
        }
    }
}
