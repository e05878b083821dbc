/*
 * Plays a GUI sound effect through the AudioController singleton at low priority and completes
 * immediately, without waiting for the sound.
 */
using Code.Utils;

namespace Code.Game.Cutscene.CutsceneActions.Audio {
    public class AudioPlayGuiSfx : BaseCutsceneAction {
        public GuiSFX GuiSfx = GuiSFX.Confirm;

        public override void PerformAction() {
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSfx, GuiSFXPriority.Low);
            
            Complete = true;
        }
    }
}
