/*
 * A trigger carried by the pathing object: when the player leaves it the Pather plays again, so the
 * NPC walks on once the player has moved away.
 */
using Code.Utils;
using UnityEngine;

namespace Code.Game.Behaviours.Pathing
{
    public class StartPathingTrigger : JMMonoBehaviour
    {
        public Pather ParentPather;

        private void OnTriggerExit(Collider other)
        {
            if (ParentPather != null && other.gameObject.tag == "Player")
            {
                ParentPather.Play();
            }
        }
    }
}
