/*
 * Restarts the animator's current layer-0 state at NormalisedTime on start, so 0.5 begins halfway
 * through and copies of one animation can run out of step.
 */
using DG.Tweening;
using UnityEngine;

namespace Code.Game.Behaviours.Sprites
{
    public class SetAnimationStartingFrame : MonoBehaviour
    {
        public Animator Animator;
        public float NormalisedTime;

        public void Start()
        {
            if (Animator == null)
            {
                Animator = GetComponent<Animator>();
            }

            if (Animator != null)
            {
                Animator.Play(Animator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, NormalisedTime);
            }
        }
    }
}
