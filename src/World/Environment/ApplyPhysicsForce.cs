/*
 * Applies a fixed impulse to a Rigidbody, either from an Odin inspector button or repeatedly
 * whenever an elapsed-time counter passes Interval while AutoApply is on.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game.World.Environment
{
    public class ApplyPhysicsForce : MonoBehaviour
    {
        public Rigidbody Rigidbody;
        public Vector3 Force;
        public float Interval;
        public bool AutoApply;
        private float counter;
        public void Update()
        {
            // The counter keeps growing while AutoApply is off, so turning it on fires on the next
            // frame. With Interval 0 it fires every frame after the first.
            if(AutoApply && counter > Interval)
            {
                counter = 0;
                ApplyForce();
            }
            counter += Time.deltaTime;
        }
        [Button]
        public void ApplyForce()
        {
            Rigidbody.AddForce(Force, ForceMode.Impulse);
            Debug.Log("Applied!");
        }
    }
}
