/*
 * Plays the assigned AudioSource and completes at once, without waiting for the clip to end.
 */
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Audio {
    public class AudioPlayOneShot : BaseCutsceneAction {
        public AudioSource AudioSource;
        
        public override void PerformAction() {
            AudioSource.Play();
            Complete = true;
        }
    }
}
