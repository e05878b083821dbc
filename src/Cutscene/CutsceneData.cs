/*
 * Holds one cutscene's settings and its two ordered frame lists, main and skip, and decides
 * whether the cutscene may play by asking CutsceneController about its own, required and locking
 * metas. Frames live as child GameObjects under a "Main Frames" or "Skip Frames" container;
 * InitFrameHierarchy builds missing containers, and the create and remove helpers keep GameObjects
 * and lists in step, so editor code should go through them rather than edit the lists alone.
 */
using System.Collections.Generic;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Cutscene
{
    public class CutsceneData : JMMonoBehaviour
    {
        public CutsceneMeta CutsceneMeta;
        public bool IsReplayable = true;
        public bool IsSkippable = false;
        public bool AutoPlayOnEnterTrigger = false;
        public bool AutoPlayOnSceneStart = false;
        public bool IsInitialiser = false;
        public bool FollowPlayerPostCutscene = false;
        public bool PlayStartSFX = true;
        public bool UseBlackBars = true;
        /// <summary>
        /// Container for main frames; when null, InitFrameHierarchy creates it and moves every
        /// listed main frame under it.
        /// </summary>
        public Transform MainFramesTransform;
        public Transform SkipFramesTransform;
        public List<CutsceneMeta> RequiredCutscenes = new List<CutsceneMeta>();
        /// <summary>
        /// Once CutsceneController reports these as played, the cutscene is locked; an empty list
        /// never locks.
        /// </summary>
        public List<CutsceneMeta> LockCutscenes = new List<CutsceneMeta>();
        public List<CutsceneFrame> CutsceneFrames = new List<CutsceneFrame>();
        public List<CutsceneFrame> SkipCutsceneFrames = new List<CutsceneFrame>();

        public void InitFrameHierarchy()
        {
            if (MainFramesTransform == null)
            {
                GameObject mainFramesStub = new GameObject();
                mainFramesStub.name = "Main Frames";
                MainFramesTransform = mainFramesStub.transform;
                MainFramesTransform.SetParent(transform);

                // worldPositionStays true keeps existing frames where they are in the world while
                // they change parent.
                foreach (CutsceneFrame cutsceneFrame in CutsceneFrames)
                {
                    cutsceneFrame.gameObject.transform.SetParent(MainFramesTransform, true);
                }
            }

            if (SkipFramesTransform == null)
            {
                GameObject skipFramesStub = new GameObject();
                skipFramesStub.name = "Skip Frames";
                SkipFramesTransform = skipFramesStub.transform;
                SkipFramesTransform.SetParent(transform);

                foreach (CutsceneFrame cutsceneFrame in SkipCutsceneFrames)
                {
                    cutsceneFrame.gameObject.transform.SetParent(SkipFramesTransform, true);
                }
            }
        }

        public bool IsCutscenePlayable()
        {
            bool hasBeenPlayed = CutsceneController.Instance.HasSceneBeenPlayed(CutsceneMeta);
            bool requiredScenesPlayed = CutsceneController.Instance.HaveScenesBeenPlayed(RequiredCutscenes);
            // Skipping the call on an empty list keeps an empty lock list from counting as played.
            bool isLocked = LockCutscenes.Count > 0 ? CutsceneController.Instance.HaveScenesBeenPlayed(LockCutscenes) : false;
            bool hasMeta = CutsceneMeta != null;
            // Example: IsReplayable false and already played gives isFirstPlay false, so the
            // cutscene is refused; IsReplayable true passes this part whatever the play history.
            bool isFirstPlay = !IsReplayable && !hasBeenPlayed;

            // enabled is this component's own flag, so disabling it blocks play even when every
            // other condition holds.
            return enabled && (isFirstPlay || IsReplayable) && requiredScenesPlayed && !isLocked && hasMeta;
        }

        /// <summary>
        /// Creates a new CutsceneFrame attached to a child GameObject of the current GameObject.
        /// </summary>
        /// <param name="addToList">Determines if the frame should be added to this gameObject's CutsceneFrames</param>
        /// <returns></returns>
        public CutsceneFrame CreateCutsceneFrame(bool addToList = true, CutsceneFramesType cutsceneFramesType = CutsceneFramesType.Main)
        {
            // Ensures the container transforms exist before the new frame is parented to one of
            // them.
            InitFrameHierarchy();

            var cutsceneFrameStubGameObject = new GameObject();
            cutsceneFrameStubGameObject.name = "New cutscene frame";
            var cutsceneFrame = cutsceneFrameStubGameObject.AddComponent<CutsceneFrame>();

            if (cutsceneFramesType == CutsceneFramesType.Main)
            {
                cutsceneFrameStubGameObject.transform.SetParent(MainFramesTransform);
            }
            else if (cutsceneFramesType == CutsceneFramesType.Skip)
            {
                cutsceneFrameStubGameObject.transform.SetParent(SkipFramesTransform);
            }

            // Set after parenting, so the frame sits at its container's origin.
            cutsceneFrameStubGameObject.transform.localPosition = Vector3.zero;

            if (addToList)
            {
                if (cutsceneFramesType == CutsceneFramesType.Main)
                {
                    CutsceneFrames.Add(cutsceneFrame);
                }
                else if (cutsceneFramesType == CutsceneFramesType.Skip)
                {
                    SkipCutsceneFrames.Add(cutsceneFrame);
                }
            }

            return cutsceneFrame;
        }

        /// <summary>
        /// Removes a cutscene frame from this cutscene.
        /// </summary>
        /// <param name="cutsceneFrame">The cutscene frame to remove.</param>
        /// <param name="removeFromList">Determines if the frame should be removed from this gameObject's frame list.</param>
        public void RemoveCutsceneFrame(CutsceneFrame cutsceneFrame, bool removeFromList = true, CutsceneFramesType cutsceneFramesType = CutsceneFramesType.Main)
        {
            // Remove does nothing when the frame is not in the list named by cutsceneFramesType,
            // so the type must match the list the frame was added to.
            if (removeFromList)
            {
                if (cutsceneFramesType == CutsceneFramesType.Main)
                {
                    CutsceneFrames.Remove(cutsceneFrame);
                }
                else if (cutsceneFramesType == CutsceneFramesType.Skip)
                {
                    SkipCutsceneFrames.Remove(cutsceneFrame);
                }
            }

            // Destroys the frame's GameObject, with every child action on it, at once rather than
            // at the end of the frame, which also works in the editor.
            DestroyImmediate(cutsceneFrame.gameObject);
        }
    }
}
