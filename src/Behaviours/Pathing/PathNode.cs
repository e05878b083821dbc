/*
 * One stop on a Pather's path, with a trigger collider. When the PathingObject of the same Pather
 * enters the trigger it raises PathingObjectReachedNodeEvent, and the Pather then waits
 * PauseForSecs before heading for the next node.
 */
using Code.Events.EventTypes.Pathing;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Behaviours.Pathing
{
    public class PathNode : JMMonoBehaviour
    {
        public Pather ParentPather;
        public float PauseForSecs;

        private void OnTriggerEnter(Collider other)
        {
            var pathingObject = other.GetComponent<PathingObject>();
            if (pathingObject != null && ParentPather != null && pathingObject.ParentPather == ParentPather)
            {
                Raise(new PathingObjectReachedNodeEvent(pathingObject, this));
            }
        }
    }
}
