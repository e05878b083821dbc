/*
 * Plays scripted cutscenes as a chain of frame coroutines and records finished ones in the
 * session's completed list. PlayCutscene starts an outer coroutine that runs each frame in order,
 * waiting for one to end before starting the next. StopCutscene halts both coroutines and cancels
 * every action, and SkipCutscene wraps that stop in a fade to black and back. ItemsToDisable is
 * cleared when a cutscene starts, and its objects are deactivated when the cutscene ends or is
 * skipped. The completed list lives in the session data and is read by the HasSceneBeenPlayed
 * methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Code.Events.EventTypes.Cutscene;
using Code.Game.Cutscene;
using Code.Game.Gui;
using Code.Game.Session;
using Code.Utils;
using DG.Tweening;
using UnityEngine;

namespace Code.Game
{
    public class CutsceneController : SingletonMonoBehaviour<CutsceneController>
    {
        /// <summary>
        /// Nothing in this class adds to this list. It is cleared at the start of
        /// StartPlayingCutscene, and each object in it is deactivated once the frames finish or the
        /// cutscene is skipped.
        /// </summary>
        public List<GameObject> ItemsToDisable = new List<GameObject>();

        public CutsceneData CurrentCutsceneData;
        public CutsceneFrame CurrentCutsceneFrame;


        /// <summary>
        /// These handles let StopCutscene halt both the outer sequence and the frame in progress.
        /// Both are set to null when the sequence finishes normally.
        /// </summary>
        private Coroutine currentPlayingCutscene;
        private Coroutine currentPlayingCutsceneFrame;

        /// <summary>
        /// Play the cutscenes
        /// </summary>
        /// <param name="cutsceneData">the cutscene to play</param>
        /// <param name="addCutsceneToCompletedCutscenes"> if this is true and newly put to Completed cutscenes, this is to be false when replaying a cutscene</param>
        public void PlayCutscene(CutsceneData cutsceneData, bool addCutsceneToCompletedCutscenes = true)
        {
            WorldGuiManager.Instance.WorldInputHelper.Hide();
            WorldController.Instance.PlayerEntity.SetIdle();
            CurrentCutsceneData = cutsceneData;
            currentPlayingCutscene = StartCoroutine(StartPlayingCutscene(cutsceneData, addCutsceneToCompletedCutscenes));
        }

        public void StopCutscene()
        {
            // The running frame is stopped before the sequence that waits on it. Cancelling then
            // covers every frame of the cutscene, so each action gets CancelAction whether or not
            // it had started.
            StopCoroutine(currentPlayingCutsceneFrame);
            StopCoroutine(currentPlayingCutscene);

            foreach (CutsceneFrame cfr in CurrentCutsceneData.CutsceneFrames)
            {
                foreach (BaseCutsceneAction cutsceneAction in cfr.CutsceneActions)
                {
                    cutsceneAction.CancelAction();

                }
            }
        }

        public void SkipCutscene()
        {
            AudioController.Instance.PlayGuiSfx(GuiSFX.Cancel, GuiSFXPriority.Low);
            WorldController.Instance.WorldGuiManager.dialog.HideDialogWithAnimation(false);
            WorldController.Instance.WorldGuiManager.WorldInputHelper.Hide();

            // The fade to black has a duration of 1. All clean-up happens in its completion
            // callback while the screen is black, and a second fade back to clear follows.
            WorldController.Instance.CameraFade.Fade(new Color(0, 0, 0, 1), 1, () =>
            {
                StopCutscene();
                if (CurrentCutsceneData.CutsceneMeta != WorldController.Instance.CutsceneMetaPreBattle) AddCutsceneToCompletedCutscenes(CurrentCutsceneData); // a skipped cutscene has been played too; one before a battle counts once the battle is won

                //show other stuff
                foreach (CutsceneFrame cfr in CurrentCutsceneData.SkipCutsceneFrames)
                {
                    // Skip frames are called with PlayFrame rather than the coroutine, so nothing
                    // here waits on them before the fade back.
                    cfr.PlayFrame();
                }

                // remove the items from world
                foreach (GameObject itemToDisable in ItemsToDisable)
                {
                    itemToDisable.SetActive(false);
                }

                WorldController.Instance.PlayerEntity.ResetInteractableBehaviour();


                WorldController.Instance.CameraFade.Fade(new Color(0, 0, 0, 0), 1, () =>
                {
                    // Unlike the normal ending, this raises the end event even when the cutscene
                    // is an initialiser.
                    Raise(new CutsceneEndEvent());
                },
                 Ease.InQuad);
            },
               Ease.InQuad);

        }

        IEnumerator StartPlayingCutscene(CutsceneData cutsceneData, bool addCutsceneToCompletedCutscenes = true)
        {
            ItemsToDisable.Clear();

            foreach (CutsceneFrame cfr in cutsceneData.CutsceneFrames)
            {
                CurrentCutsceneFrame = cfr;
                // Yielding on the frame's coroutine makes the frames run strictly in sequence: the
                // next frame starts only when the previous one's coroutine ends.
                currentPlayingCutsceneFrame = StartCoroutine(cfr.PlayFrameCoroutine(cutsceneData));
                yield return currentPlayingCutsceneFrame;
            }

            if (addCutsceneToCompletedCutscenes)
            {
                AddCutsceneToCompletedCutscenes(cutsceneData);
            }

            currentPlayingCutsceneFrame = null;
            currentPlayingCutscene = null;


            // remove the items from world
            foreach (GameObject itemToDisable in ItemsToDisable)
            {
                itemToDisable.SetActive(false);
            }

            if (cutsceneData.FollowPlayerPostCutscene)
            {
                // The camera goes back to the player with a duration of 1, and the loop checks
                // once per frame until it arrives. Interaction is restored only after that.
                WorldController.Instance.CameraFollow.Follow(WorldController.Instance.PlayerEntity.gameObject, false, 1f, Ease.InOutQuad);
                while (!WorldController.Instance.CameraFollow.HasReachedTarget)
                {
                    yield return null;
                }
            }

            WorldController.Instance.PlayerEntity.ResetInteractableBehaviour();

            // the initializer controls the end via the subscripenescript
            if (!cutsceneData.IsInitialiser)
                Raise(new CutsceneEndEvent());
        }

        /// <summary>
        /// Both overloads check Contains before adding, so the completed list never gains a
        /// duplicate.
        /// </summary>
        public void AddCutsceneToCompletedCutscenes(CutsceneData cutsceneData)
        {
            if (!SessionManager.Instance.SessionData.CompletedCutscenes.Contains(cutsceneData.CutsceneMeta))
            {
                SessionManager.Instance.SessionData.CompletedCutscenes.Add(cutsceneData.CutsceneMeta);
            }
        }

        public void AddCutsceneToCompletedCutscenes(CutsceneMeta cutsceneMeta)
        {
            if (!SessionManager.Instance.SessionData.CompletedCutscenes.Contains(cutsceneMeta))
            {
                SessionManager.Instance.SessionData.CompletedCutscenes.Add(cutsceneMeta);
            }
        }

        public void RemoveCutsceneFromCompletedCutscenes(CutsceneMeta cutsceneMeta)
        {
            if (SessionManager.Instance.SessionData.CompletedCutscenes.Contains(cutsceneMeta))
            {
                Debug.LogWarning("Cutscene removed from cutscenecontroller. This should only happen in debug mode!!");
                SessionManager.Instance.SessionData.CompletedCutscenes.Remove(cutsceneMeta);
            }
        }

        public bool HasSceneBeenPlayed(CutsceneMeta cutsceneMeta)
        {
            return SessionManager.Instance.SessionData.CompletedCutscenes.Contains(cutsceneMeta);
        }

        public bool HaveScenesBeenPlayed(List<CutsceneMeta> cutsceneMetas)
        {
            // Starting at true means an empty list counts as all played. Because &= does not
            // short-circuit, every entry is still checked after one fails.
            bool hasBeenCompleted = true;
            foreach (CutsceneMeta cutsceneMeta in cutsceneMetas)
            {
                hasBeenCompleted &= HasSceneBeenPlayed(cutsceneMeta);
            }
            return hasBeenCompleted;
        }
    }

}
