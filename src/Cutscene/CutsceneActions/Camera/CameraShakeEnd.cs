/*
 * Raises an event that stops a camera shake and completes immediately.
 */
using Code.Events.EventTypes;
using Code.Utils;

namespace Code.Game.Cutscene.CutsceneActions.Camera {
    public class CameraShakeEnd : BaseCutsceneAction {
        public override void PerformAction() {
            Raise(new CameraShakeEndEvent());
            Complete = true;
        }
    }
}
