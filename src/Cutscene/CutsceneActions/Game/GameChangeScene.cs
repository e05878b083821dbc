/*
 * Raises a warp event for the given scene id and completes at once, without waiting for the warp.
 */
using Code.Events.EventTypes.World;
using Code.Utils;

namespace Code.Game.Cutscene.CutsceneActions.Game {
    public class GameChangeScene : BaseCutsceneAction {
        public string SceneId;

        public override void PerformAction() {
            Raise(new WarpToMapEvent(SceneId));
            Complete = true;

        }
    }
}
