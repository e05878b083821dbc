/*
 * Moves a GameObject to a transform's position during a cutscene, either at once or with a DOTween
 * tween on its local position. PerformAction picks the destination and starts the move. OnComplete
 * fires the optional animation trigger and sets Complete when the tween ends. CancelAction pauses
 * the tween, jumps the object to the destination and fires the same trigger.
 */
using Code.Game.Entities;
using DG.Tweening;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Actor {
    public class ActorMove : BaseCutsceneAction {
        public GameObject GameObjectToMove;
        public Transform TargetTransform;
        public bool TargetIsLocalToObject;
        public bool SetInstantly;
        public float Speed = 10;
        public bool IsSpeedBased = true;
        public Ease Ease = Ease.Linear;
        public bool WaitUntillMoveIsFinishedToComplete = true;
        public bool SetTriggerOnComplete;
        public string OnCompleteTrigger = string.Empty;

        public bool IsPlayer = true;

        private Tweener moveTweener;

        public override void PerformAction() {
            PlayerEntity playerEntity = GameObjectToMove.GetComponent<PlayerEntity>();

            // Overwrites the inspector value with whether a PlayerEntity component is present;
            // CancelAction uses it to choose world over local placement.
            IsPlayer = playerEntity != null;

            if (TargetTransform == null) TargetTransform = transform;

            if (SetInstantly) {
                GameObjectToMove.transform.localPosition = TargetIsLocalToObject ? TargetTransform.localPosition :
                    GameObjectToMove.transform.localPosition +
                    GameObjectToMove.transform.InverseTransformPoint(TargetTransform.position);

                Complete = true;
                return;
            }

            // Adds the target, expressed in the object's own space, to its local position.
            // Example: object at local (2,0,0) with identity rotation, scale and parent, target at
            // world (5,1,0): InverseTransformPoint gives (3,1,0), so the target is (5,1,0).
            Vector3 target = GameObjectToMove.transform.localPosition +
                GameObjectToMove.transform.InverseTransformPoint(TargetTransform.position);

            if (TargetIsLocalToObject) target = TargetTransform.localPosition;

            // Because SetSpeedBased is true by default, DOTween reads the second argument as units
            // per second rather than as a duration. Each finished step rounds the local position
            // through BasicActor.RoundPosition.
            moveTweener = GameObjectToMove.transform
                .DOLocalMove(target, Speed, false)
                .SetEase(Ease)
                .SetSpeedBased(IsSpeedBased)
                .SetUpdate(UpdateType.Normal)
                .OnStepComplete(() => { GameObjectToMove.transform.localPosition = BasicActor.RoundPosition(GameObjectToMove.transform.localPosition); })
                .OnComplete(OnComplete);

            // The cutscene moves on while the tween keeps running, and OnComplete sets Complete
            // again later.
            if (!WaitUntillMoveIsFinishedToComplete) Complete = true;
        }

        private void OnComplete() {
            if (SetTriggerOnComplete) {
                BasicActor ba = GameObjectToMove.GetComponent<BasicActor>();
                if (ba != null) {
                    ba.SetAnimation(OnCompleteTrigger);
                }
            }

            Complete = true;
        }

        public override void CancelAction() {
            if (TargetTransform == null) TargetTransform = transform;

            // The tween is paused rather than killed, so OnComplete does not run here and this
            // method leaves Complete unset.
            if (moveTweener != null) {
                moveTweener.Pause();
            }

            if (IsPlayer) {
                GameObjectToMove.transform.position = TargetTransform.position;
            }
            else if (TargetIsLocalToObject) {
                GameObjectToMove.transform.localPosition = TargetTransform.localPosition;
            }
            else {
                GameObjectToMove.transform.position = TargetTransform.position;
            }

            if (SetTriggerOnComplete) {
                BasicActor ba = GameObjectToMove.GetComponent<BasicActor>();
                if (ba != null) {
                    ba.SetAnimation(OnCompleteTrigger);
                }
            }
        }
    }
}
