/*
 * Stretches an object so that it looks flat under the camera's 60 degree tilt: y by 1/cos 60 and
 * depth by 1/sin 60, as EmbiggenWorld does. With scalePositionZ its z position is stretched too.
 */
using System;
using UnityEngine;

namespace Code.Utils
{
    public static class Embiggener
    {
        public static void EmbiggenGameObjectScale(GameObject gameObject, bool scalePositionZ)
        {
            float verticalTilt = 60 * Mathf.PI / 180f;
            float embiggenMultiplier = (float)(1 / Math.Cos(verticalTilt));
            float depthMultiplier = (float)(1 / Math.Sin(verticalTilt));
            Transform transform = gameObject.transform;
            transform.localScale = new Vector3(1, embiggenMultiplier, depthMultiplier);
            if (scalePositionZ)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z * depthMultiplier);
            }
        }
    }
}
