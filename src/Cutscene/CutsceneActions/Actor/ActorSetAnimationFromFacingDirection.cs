/*
 * Chooses an animation trigger from where a target lies relative to an actor and fires it. The
 * static method, also called from Dialog, builds a name from a type prefix, a vertical facing and
 * a horizontal facing. When the actor's Animator has no parameter of that name, it falls back to
 * the Idle name. The action runs the method once and completes immediately.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Utils;
using Code.Game.Entities;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Actor {
    public class ActorSetAnimationFromFacingDirection : BaseCutsceneAction {
        public BasicActor AnimatingActor;
        public Transform TargetTransform;
        public bool HasVerticalAnimations;
        public SetAnimationFromFacingType SetAnimationFromFacingType;

        public override void PerformAction() {
            SetAnimationFromFacingDirection(AnimatingActor, TargetTransform, SetAnimationFromFacingType,
                HasVerticalAnimations);

            Complete = true;
        }

        public static void SetAnimationFromFacingDirection(BasicActor animatingActor, Transform targetTransform,
            SetAnimationFromFacingType setAnimationFromFacingType, bool hasVerticalAnimations) {
            if (animatingActor == null) return;

            Transform t = animatingActor.GetComponent<Transform>();

            Vector3 directionToTarget = targetTransform.position - t.position;
            // By the scalar triple product, dot equals the target offset projected onto the
            // actor's right axis, and dot2 equals the negative of its projection onto the forward
            // axis.
            Vector3 cp = Vector3.Cross(t.forward, directionToTarget);
            Vector3 cp2 = Vector3.Cross(t.right, directionToTarget);
            float dot = Vector3.Dot(cp, t.up);
            float dot2 = Vector3.Dot(cp2, t.up);

            HorizontalFacing horizontalFacing = HorizontalFacing.Right;
            VerticalFacing verticalFacing = VerticalFacing.Down;
            List<AnimatorControllerParameter> parameters = animatingActor.Animator.parameters.ToList();

            Debug.Log(dot);
            // A dot of exactly 0 keeps the default Right, and without vertical animations the
            // vertical part stays Down.
            if (dot < 0.0f) {
                horizontalFacing = HorizontalFacing.Left;
            }
            else if (dot > 0.0f) {
                horizontalFacing = HorizontalFacing.Right;
            }

            if (hasVerticalAnimations) {
                if (dot2 < 0.0f) {
                    verticalFacing = VerticalFacing.Up;
                }
                else if (dot2 > 0.0f) {
                    verticalFacing = VerticalFacing.Down;
                }
            }

            // Example with vertical animations, an unrotated actor and a target offset of
            // (3,0,-2): dot is 3, so Right, and dot2 is 2, so Down, giving IdleDownRight.
            string trigger = $"Idle{verticalFacing.ToString()}{horizontalFacing.ToString()}";
            if (setAnimationFromFacingType != SetAnimationFromFacingType.Idle) {
                if (setAnimationFromFacingType == SetAnimationFromFacingType.Run) {
                    // For Run with dot between -25 and 25 the horizontal part is dropped, so the
                    // example above gives RunDown.
                    if (dot > -25f && dot < 25f) { // If we are close to running perpendicular to the player we should run not shuffle
                        trigger = $"{setAnimationFromFacingType.ToString()}{verticalFacing.ToString()}";
                    }
                    else {
                        trigger = $"{setAnimationFromFacingType.ToString()}{verticalFacing.ToString()}{horizontalFacing.ToString()}";
                    }
                }
                else {
                    trigger = $"{setAnimationFromFacingType.ToString()}{verticalFacing.ToString()}{horizontalFacing.ToString()}";
                }

                // This existence check runs only for non-Idle types; an Idle name is fired without
                // checking.
                if (!parameters.Exists(acp => acp.name == trigger)) {
                    trigger = $"Idle{verticalFacing.ToString()}{horizontalFacing.ToString()}";
                }
            }

            animatingActor.SetAnimation(trigger);
        }
    }
}
