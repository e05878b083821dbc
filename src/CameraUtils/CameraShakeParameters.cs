/*
 * Asset holding one set of values that match Shake's arguments, with the inspector keeping
 * Randomness between 0 and 90.
 */
using UnityEngine;

namespace Code.Game.CameraUtils
{
    [CreateAssetMenu(menuName = "Jack Move/Battle/Camera Shake Parameters")]
    public class CameraShakeParameters : ScriptableObject
    {
        public float Duration = 3f;
        public float Amount;
        public int Vibration;
        [Range(0, 90)]
        public float Randomness;
        public bool Fade;
    }
}
