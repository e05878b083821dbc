/*
 * Marks the object that a Pather moves along its nodes. Its own collider is what the PathNode
 * triggers detect, and ParentPather (set by the Pather in Start) tells the nodes which path it
 * belongs to.
 */
using Code.Utils;

namespace Code.Game.Behaviours.Pathing
{
    public class PathingObject : JMMonoBehaviour
    {
        public Pather ParentPather;
    }
}
