/*
 * Fixes the camera's world rotation to a 30-degree tilt about x in Awake, with no rotation about y
 * or z.
 */
using UnityEngine;

namespace Code.Game.CameraUtils
{
    public class CameraSetAngle : MonoBehaviour
    {
        private Camera gameCamera;

        public void Awake()
        {
            gameCamera = GetComponent<Camera>();
            gameCamera.transform.localEulerAngles = new Vector3(0, 0, 0);
            gameCamera.transform.eulerAngles = new Vector3(30f, 0, 0);
        }
    }
}
