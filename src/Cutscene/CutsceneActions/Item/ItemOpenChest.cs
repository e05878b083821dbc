/*
 * Marks a chest as opened by recording the parent cutscene's metadata in the session and raising
 * an open-chest event, then completes.
 */
using Code.Events.EventTypes.World;
using Code.Game.Session;
using Code.Utils;

namespace Code.Game.Cutscene.CutsceneActions.Item {
    public class ItemOpenChest : BaseCutsceneAction {
        public override void PerformAction() {
            // GetComponentInParent also checks this object itself before its parents.
            CutsceneData cutsceneData = GetComponentInParent<CutsceneData>();
            SingletonMonoBehaviour<SessionManager>.Instance.SessionData.OpenedChests.Add(cutsceneData.CutsceneMeta);
            Raise(new OpenChestEvent(cutsceneData.CutsceneMeta));
            
            Complete = true;
        }
    }
}
