/*
 * Once at start, stretches the tilemap, scenery and player transforms for a 60-degree vertical
 * tilt: y is scaled by 1/cos and z by 1/sin of the angle. The player's z position is also
 * multiplied by the depth factor, and null transforms are skipped.
 */
using System;
using UnityEngine;

namespace Code.Game.World
{
    public class EmbiggenWorld : MonoBehaviour
    {
        public Transform Tilemap;
        public Transform Scenery;
        public Transform Player;
        private void Start()
        {
            Embiggen(Tilemap, Scenery, Player);
        }

        public void Embiggen(Transform tilemap, Transform scenery, Transform player)
        {
            // 60 degrees is about 1.047 radians. cos gives 0.5, so the y scale is 2; sin gives
            // about 0.866, so the z scale is about 1.155.
            float verticalTilt = 60 * Mathf.PI / 180f;
            float embiggenMultiplier = (float)(1 / Math.Cos(verticalTilt));
            float depthMultiplier = (float)(1 / Math.Sin(verticalTilt));
            if (tilemap != null)
            {
                tilemap.localScale = new Vector3(1, embiggenMultiplier, depthMultiplier);
            }
            if (scenery != null)
            {
                scenery.localScale = new Vector3(1, embiggenMultiplier, depthMultiplier);
            }
            if (player != null)
            {
                player.localScale = new Vector3(1, embiggenMultiplier, depthMultiplier);
                // Scale is assigned but position is multiplied, so each further call to Embiggen
                // pushes the player's z out again.
                player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z * depthMultiplier);
            }
        }
    }
}
