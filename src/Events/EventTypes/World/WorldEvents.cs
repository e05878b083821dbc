/*
 * Events for world setup and travel between maps. Three empty events carry nothing but their type.
 * The warp events name a destination, either by source portal or by scene id. The rest open a
 * chest cutscene or show a location title.
 */
using Code.Game.Behaviours;
using Code.Game.Cutscene;

namespace Code.Events.EventTypes.World
{
    /// <summary>The world shell has started and waits for a map.</summary>
    public class WorldBootstrappedEvent : GameEvent
    {
    }

    public class WorldLoadNewMapEvent : GameEvent
    {
    }

    /// <summary>A map has loaded and set itself up.</summary>
    public class WorldReadyEvent : GameEvent
    {
    }

    public class WarpToPortalEvent : GameEvent
    {
        public PortalBehaviour sourcePortal;
        /// <summary>
        /// The constructor never sets this, so it stays false unless the sender assigns it
        /// afterwards; WarpToMapEvent takes it as a constructor argument instead.
        /// </summary>
        public bool FaceActorDownOnWarp;

        public WarpToPortalEvent(PortalBehaviour sourcePortal)
        {
            this.sourcePortal = sourcePortal;
        }
    }

    public class WarpToMapEvent : GameEvent
    {
        public string SceneId;
        public bool FaceActorDownOnWarp;

        /// <summary>
        /// faceActorDownOnWarp is false when left out.
        /// </summary>
        public WarpToMapEvent(string sceneId, bool faceActorDownOnWarp = false)
        {
            SceneId = sceneId;
            FaceActorDownOnWarp = faceActorDownOnWarp;
        }
    }

    public class OpenChestEvent : GameEvent
    {
        public CutsceneMeta CutsceneMeta;

        public OpenChestEvent(CutsceneMeta cutsceneMeta)
        {
            CutsceneMeta = cutsceneMeta;
        }
    }

    public class ShowLocationTitleEvent : GameEvent
    {
        public string LocationName;

        public ShowLocationTitleEvent(string locationName)
        {
            LocationName = locationName;
        }
    }
}
