/*
 * Starts its Animator's current state on layer 0 at a random normalized time between 0 and 1,
 * using the Animator on this object when none is assigned, so copies do not animate in step.
 */
using UnityEngine;

namespace Code.Game.Behaviours
{
    public class RandomizeAnimationStart : MonoBehaviour
    {
        public Animator Animator = null;
        [HideInInspector] public float NormalisedTime = 0.0f;

        public void Start()
        {
            if (Animator == null)
            {
                Animator = GetComponent<Animator>();
            }
            NormalisedTime = UnityEngine.Random.Range(0.0f, 1000000.0f) / 1000000.0f;
            if (Animator != null)
            {
                Animator.Play(Animator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, NormalisedTime);
            }
        }
    }
}
