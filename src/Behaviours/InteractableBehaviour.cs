/*
 * Contract for player-usable triggers: Interact handles activation, TriggerStay updates prompts
 * while the player is inside, and IsInteractable reports whether the object is available.
 */
using Code.Game.Entities;
using Code.Utils;

namespace Code.Game.Behaviours
{
    public abstract class InteractableBehaviour : JMMonoBehaviour
    {
        public abstract void Interact(PlayerEntity playerEntity, bool actionWasPressed);
        public abstract void TriggerStay(PlayerEntity playerEntity, bool sceneIsPlaying);
        public abstract bool IsInteractable(PlayerEntity playerEntity);
    }
}
