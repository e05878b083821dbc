/*
 * Reports that a PathingObject has arrived at a PathNode, carrying both so a listener can tell
 * which mover reached which node.
 */
using Code.Game.Behaviours.Pathing;

namespace Code.Events.EventTypes.Pathing
{
    public class PathingObjectReachedNodeEvent : GameEvent
    {
        public PathingObject PathingObject;
        public PathNode PathNode;

        public PathingObjectReachedNodeEvent(PathingObject pathingObject, PathNode pathNode)
        {
            PathingObject = pathingObject;
            PathNode = pathNode;
        }
    }
}
