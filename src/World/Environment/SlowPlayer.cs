/*
 * Trigger volume that sets the IsInSlowArea flag on a PlayerEntity found on the touching
 * collider's own GameObject.
 */
using Code.Game.Entities;
using UnityEngine;

namespace Code.Game.World.Environment
{
    public class SlowPlayer : MonoBehaviour
    {
        public void OnTriggerEnter(Collider other)
        {
            PlayerEntity playerEntity = other.GetComponent<PlayerEntity>();
            if (playerEntity != null)
            {
                playerEntity.IsInSlowArea = true;
            }
        }
        public void OnTriggerStay(Collider other)
        {
            // Setting the flag again on every physics step restores it if the player leaves one of
            // two overlapping slow areas while still inside the other.
            PlayerEntity playerEntity = other.GetComponent<PlayerEntity>();
            if (playerEntity != null)
            {
                playerEntity.IsInSlowArea = true;
            }
        }
        public void OnTriggerExit(Collider other)
        {
            PlayerEntity playerEntity = other.GetComponent<PlayerEntity>();
            if (playerEntity != null)
            {
                playerEntity.IsInSlowArea = false;
            }
        }
    }
}
