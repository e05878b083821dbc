/*
 * A trigger carried by the pathing object: when the player walks into it the Pather pauses, so the
 * NPC stands still while the player is next to it.
 */
using Code.Utils;
using UnityEngine;

namespace Code.Game.Behaviours.Pathing
{
    public class StopPathingTrigger : JMMonoBehaviour
    {
        public Pather ParentPather;

        private void OnTriggerEnter(Collider other)
        {
            if (ParentPather != null && other.gameObject.tag == "Player")
            {
                ParentPather.Pause();
            }
        }
    }
}
