/*
 * Plays the battle cutscene frames that belong to one point in the turn loop and reports when they
 * are done; BattleController calls PlayCutscene, polls IsPlaying each frame, then resumes at
 * GetNextBattleState.
 */
using System.Collections;
using Code.Game.Battle;
using Code.Game.Battle.Cutscene;
using Code.Utils;
using UnityEngine;

namespace Code.Game
{
    public class BattleCutsceneController: JMMonoBehaviour
    {
        public bool IsPlaying { get; protected set; } = false;
        
        public BattleCutsceneFrame CurrentCutsceneFrame;

        private Coroutine currentPlayingCutsceneFrame;

        private BattleState nextBattleState;

        /// <summary>
        /// Maps the state to resume into onto a frame play time: TurnQueue to PreTurn, TurnEnd to
        /// PostTurn, PostTurn to PostTurnDeathCheck; WaitForTurn and any other state use
        /// WaitForTurn.
        /// </summary>
        public void PlayCutscene(BattleCutsceneData cutsceneData, BattleState nextBattleState)
        {
            this.nextBattleState = nextBattleState;
            
            BattleCutsceneFramePlayTime currentFramePlayTime = BattleCutsceneFramePlayTime.WaitForTurn;
            switch (nextBattleState)
            {
                case BattleState.WaitForTurn:
                    currentFramePlayTime = BattleCutsceneFramePlayTime.WaitForTurn;
                    break;
                case BattleState.TurnQueue:
                    currentFramePlayTime = BattleCutsceneFramePlayTime.PreTurn;
                    break;
                case BattleState.TurnEnd:
                    currentFramePlayTime = BattleCutsceneFramePlayTime.PostTurn;
                    break;
                case BattleState.PostTurn:
                    currentFramePlayTime = BattleCutsceneFramePlayTime.PostTurnDeathCheck;
                    break;
            }

            IsPlaying = true;
            
            StartCoroutine(StartPlayingCutscene(cutsceneData, currentFramePlayTime));
        }

        public BattleState GetNextBattleState()
        {
            return nextBattleState;
        }

        /// <summary>
        /// Runs the matching frames in list order, each to completion before the next. With null
        /// data or no matching frame nothing yields, so IsPlaying is already false when
        /// PlayCutscene returns.
        /// </summary>
        private IEnumerator StartPlayingCutscene(BattleCutsceneData cutsceneData,
            BattleCutsceneFramePlayTime currentPlayTime)
        {
            if (cutsceneData != null)
            {
                foreach (var cutsceneFrame in cutsceneData.CutsceneFrames)
                {
                    if (cutsceneFrame.IsPlayable(currentPlayTime))
                    {
                        CurrentCutsceneFrame = cutsceneFrame;
                        currentPlayingCutsceneFrame = StartCoroutine(cutsceneFrame.PlayFrameCoroutine(currentPlayTime));
                        yield return currentPlayingCutsceneFrame;
                    }
                }
            }

            // Cleared only after every matching frame has finished.
            IsPlaying = false;
            currentPlayingCutsceneFrame = null;
            CurrentCutsceneFrame = null;
        }
    }
}
