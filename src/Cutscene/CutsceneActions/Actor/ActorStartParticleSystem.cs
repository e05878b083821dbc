/*
 * Starts the assigned particle system and completes at once without waiting for it to finish; a
 * missing system is skipped.
 */
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Actor {
    public class ActorStartParticleSystem : BaseCutsceneAction {
        public ParticleSystem ParticleSystem;
        
        public override void PerformAction() {
            if (ParticleSystem != null) {
                ParticleSystem.Play();
            }
            
            Complete = true;
        }
    }
}
