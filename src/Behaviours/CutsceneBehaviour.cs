/*
 * Starts a cutscene from a trigger, either when action is pressed or on entry when
 * AutoPlayOnEnterTrigger is set. TriggerStay shows the exclamation only while the cutscene is
 * playable and none is playing. Interact checks ShouldStartScene, may play a confirm sound, hides
 * the exclamation and calls RaiseEvent, which subclasses override to raise another event.
 */
using Code.Events.EventTypes.Cutscene;
using Code.Game.Cutscene;
using Code.Game.Entities;
using Code.Utils;

namespace Code.Game.Behaviours
{
    public class CutsceneBehaviour : InteractableBehaviour
    {
        public CutsceneData CutsceneData;

        public override void Interact(PlayerEntity playerEntity, bool actionWasPressed)
        {
            if (ShouldStartScene(actionWasPressed))
            {
                if (CutsceneData.PlayStartSFX)
                {
                    SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Confirm, GuiSFXPriority.Low);
                }

                playerEntity.HideExclamation();
                RaiseEvent();
            }
        }

        public override void TriggerStay(PlayerEntity playerEntity, bool sceneIsPlaying)
        {
            if (CutsceneData.IsCutscenePlayable() && !sceneIsPlaying)
            {
                playerEntity.ShowExclamation();
            }
            else
            {
                playerEntity.HideExclamation();
            }
        }

        public override bool IsInteractable(PlayerEntity playerEntity)
        {
            // Initialiser cutscenes report as not interactable even when they are playable.
            return CutsceneData.IsCutscenePlayable() && !CutsceneData.IsInitialiser;
        }

        /// <summary>
        /// Both branches require IsCutscenePlayable. For example, a playable scene with no press
        /// and AutoPlayOnEnterTrigger false returns false.
        /// </summary>
        public virtual bool ShouldStartScene(bool actionWasPressed)
        {
            //Check whether we pressed action to activate or should autoplay when entering a trigger;
            return (actionWasPressed && CutsceneData.IsCutscenePlayable()) ||
                   (CutsceneData.AutoPlayOnEnterTrigger && CutsceneData.IsCutscenePlayable());
        }


        public virtual void RaiseEvent()
        {
            Raise(new CutscenePlayEvent(CutsceneData));
        }
    }
}
