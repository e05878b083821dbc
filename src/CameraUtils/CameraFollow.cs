/*
 * Moves a camera rig toward a target in each LateUpdate. It smooths a virtual position with
 * SmoothDamp and writes that position, optionally rounded to whole units, to the local position.
 * Follow swaps the target and then either starts a tween through GoToTargetOverTime or starts a
 * coroutine that polls until the camera is near the target; both paths end by setting
 * HasReachedTarget. LateUpdate stands aside while the go-to tween plays. The tween's completion
 * and GoToTarget both copy the camera's position back into virtualCameraPosition, so smoothing
 * resumes from where the camera actually is.
 */
using System.Collections;
using Code.Utils;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game.CameraUtils
{
    public class CameraFollow : JMMonoBehaviour
    {
        public Camera Camera;

        public bool FollowTarget = true;

        /// <summary>
        /// Smoothed position kept apart from the transform, so rounding for Snap never feeds back
        /// into the next frame's SmoothDamp.
        /// </summary>
        [ShowIf("FollowTarget"), ShowInInspector]
        private Vector3 virtualCameraPosition = Vector3.zero;

        [HideIf("FollowTarget")]
        public bool Snap;

        [ShowIf("FollowTarget")]
        public float Speed = 5.5f;

        public bool ShowCameraFrustrum;

        [ShowIf("FollowTarget")]
        public float ZOffset = 500; // Adjustable Z offset in PIXELS

        [ShowIf("FollowTarget")]    
        public float YOffset = 1000; // Adjustable Y offset in PIXELS
        
        [ShowIf("FollowTarget"), ShowInInspector, HideReferenceObjectPicker, DrawWithUnity]
        public GameObject target; // Your player or target object

        /// <summary>
        /// Cleared by Follow and GoToTargetOverTime; set by GoToTarget, by the tween's completion
        /// or by the polling coroutine.
        /// </summary>
        [ShowIf("FollowTarget"), ShowInInspector]
        public bool HasReachedTarget;

        private Transform cameraTransform; // Reference to the camera's transform

        private Transform targetTransform;
        // Reference to the target's transform
        private Vector3 Velocity = Vector3.zero; // Reference velocity for SmoothDamp
        private Vector3 previousTargetPosition = Vector3.zero; // Store the previous target position

        private Vector3 cachedCameraPosition = Vector3.zero;
        
        /// <summary>
        /// Held so Follow can stop a running poll before starting a new one; Awake creates it
        /// without starting it, which does not read targetTransform yet, since an iterator body
        /// runs only when first advanced.
        /// </summary>
        public IEnumerator hasReachedTargetYet;

        /// <summary>
        /// Created paused in Awake so LateUpdate's IsPlaying check stays false until a go-to tween
        /// starts.
        /// </summary>
        private Sequence goToSequence;

        void Awake()
        {
            cameraTransform = transform;

            if (target != null)
            {
                targetTransform = target.transform;
            }
            
            // Starts the rig raised by YOffset and syncs the virtual position to it, so the first
            // SmoothDamp begins from there.
            cameraTransform.localPosition = new Vector3(0, YOffset, 0);
            virtualCameraPosition = cameraTransform.localPosition;
            
            hasReachedTargetYet = HasReachedTargetYet();

            goToSequence = DG.Tweening.DOTween.Sequence();
            goToSequence.Pause();
        }
        
        void LateUpdate()
        {
            if (FollowTarget && target != null && targetTransform != null)
            {
                // While a go-to tween moves the transform, following is suspended so the two never
                // write the position in the same frame.
                if (goToSequence != null && goToSequence.IsPlaying())
                {
                    return;
                }
                
                // Convert the target's position into the camera's local space
                Vector3 targetPositionAsLocal = cameraTransform.InverseTransformVector(targetTransform.position);
                // Raising by YOffset and pulling back by ZOffset places the camera above and
                // behind the target.
                targetPositionAsLocal = new Vector3(targetPositionAsLocal.x, targetPositionAsLocal.y + YOffset, targetPositionAsLocal.z - ZOffset);

                // Velocity is SmoothDamp's running state across frames. When the target has moved,
                // the block below adds only the fractional part of the remaining x gap: a gap of
                // 2.3 or of -1.7 both floor to leave 0.3, so x moves 0.3 further, while y and z
                // stay as smoothed.
                virtualCameraPosition = Vector3.SmoothDamp(virtualCameraPosition, targetPositionAsLocal, ref Velocity, Speed, 99000, Time.deltaTime);
                
                // Check if the target's position has changed since the last frame
                if (previousTargetPosition != targetPositionAsLocal)
                {
                    // Calculate the difference between the current target position and the smoothed camera position
                    var targetDiff = targetPositionAsLocal - virtualCameraPosition;

                    // Keep only the fractional part of the difference
                    targetDiff = new Vector3(targetDiff.x - Mathf.FloorToInt(targetDiff.x), targetDiff.y - Mathf.FloorToInt(targetDiff.y), targetDiff.z - Mathf.FloorToInt(targetDiff.z));

                    // Add the fractional x difference to the camera position
                    virtualCameraPosition = new Vector3(virtualCameraPosition.x + targetDiff.x, virtualCameraPosition.y, virtualCameraPosition.z);
                }
                
                // With Snap, each axis is rounded to the nearest whole unit before the write, e.g.
                // 12.6 becomes 13.
                Vector3 cameraPosition = Snap ? PixelPositionLock(virtualCameraPosition) : virtualCameraPosition;
    
                cameraTransform.localPosition = cameraPosition;
                // Stored after the write so the next frame can tell whether the target moved.
                previousTargetPosition = targetPositionAsLocal;
            }
        }

        /// <summary>
        /// Mathf.Round sends exact halves to the even neighbour, so 2.5 becomes 2 and 3.5 becomes
        /// 4.
        /// </summary>
        public Vector3 PixelPositionLock(Vector3 cameraPosition)
        {
            return new Vector3(Mathf.Round(cameraPosition.x) , Mathf.Round(cameraPosition.y), Mathf.Round(cameraPosition.z));
        }

        public void Follow(GameObject target, bool takeTime = false, float time = 1, Ease ease = Ease.InOutQuad)
        {
            // Stops any earlier poll before the target changes, since that poll waits on a
            // position taken from the previous target.
            StopCoroutine(hasReachedTargetYet);
            
            // Killing the go-to tween before it ends keeps its completion callback from later
            // setting HasReachedTarget for the old target.
            goToSequence.Kill();
            HasReachedTarget = false;
            
            this.target = target;
            // Both branches below read targetTransform's position, so it is set before branching.
            targetTransform = target.transform;

            if (takeTime)
            {
                GoToTargetOverTime(time, ease);
                return;
            }

            hasReachedTargetYet = HasReachedTargetYet();
            // The poll takes the target's position once when it starts and then checks every
            // frame, so a target that keeps moving is judged against that first position.
            StartCoroutine(hasReachedTargetYet);
        }
        [Button]
        public void GoToTarget()
        {
            // Jumps at once: the snapped position goes to both the transform and
            // virtualCameraPosition, and previousTargetPosition is updated, so the next LateUpdate
            // smooths from here and not from the old spot.
            if (target != null && targetTransform != null)
            {
                Vector3 targetPositionAsLocal = cameraTransform.InverseTransformVector(targetTransform.position);
		
                targetPositionAsLocal = new Vector3(targetPositionAsLocal.x, targetPositionAsLocal.y + YOffset, targetPositionAsLocal.z - ZOffset);
                previousTargetPosition = targetPositionAsLocal;

                Vector3 targetPosition = PixelPositionLock(targetPositionAsLocal);
		
                cameraTransform.localPosition = targetPosition;
                virtualCameraPosition = targetPosition;
                HasReachedTarget = true;
            }
        }

        public void GoToTargetOverTime(float time, Ease ease)
        {
            if (target != null)
            {
                // The destination is computed once, so the tween ends where the target was when
                // the tween began.
                Vector3 targetPositionAsLocal = cameraTransform.InverseTransformVector(targetTransform.position);
		
                targetPositionAsLocal = new Vector3(targetPositionAsLocal.x, targetPositionAsLocal.y + YOffset, targetPositionAsLocal.z - ZOffset);

                goToSequence.Kill();
                HasReachedTarget = false;

                goToSequence = DG.Tweening.DOTween.Sequence();
                // DOLocalMove's snapping flag rounds the tweened values to whole numbers; on
                // completion the virtual position is copied from the transform so following
                // resumes without a jump.
                goToSequence.Insert(0, cameraTransform.DOLocalMove(targetPositionAsLocal, time, true).SetEase(ease)).OnComplete(() =>
                {
                    virtualCameraPosition = cameraTransform.localPosition;
                    HasReachedTarget = true;
                });
                
                goToSequence.Play();
            }
        }
        
        IEnumerator HasReachedTargetYet()
        {
            Vector3 targetTransformPositionAsLocal =  cameraTransform.InverseTransformVector(targetTransform.position);
		
            // Same offsets and rounding as GoToTarget, so an instant jump lands exactly on this
            // point.
            targetTransformPositionAsLocal = PixelPositionLock(new Vector3(targetTransformPositionAsLocal.x, targetTransformPositionAsLocal.y + YOffset, targetTransformPositionAsLocal.z - ZOffset));

            // Wait until the camera position is within range of the target's local position
            while (!VectorIsWithinRange(cameraTransform.localPosition, targetTransformPositionAsLocal, 2f))
            {
                // Waits one frame at a time until VectorIsWithinRange, with a range of 2, reports
                // the camera close enough.
                yield return null;
            }

            HasReachedTarget = true;
        }
        
        /// <summary>
        /// Shrinks the gap to the target by the fraction smoothDeltaTime / smoothTime: previous 10,
        /// target 0, smoothTime 0.5 and a delta of 0.02 give 10 - 0.04 * 10 = 9.6.
        /// </summary>
        Vector3 InertialDamp(Vector3 previousValue, Vector3 targetValue, float smoothTime)
        {
            var diff = previousValue - targetValue;
            var inbetween = diff + Time.smoothDeltaTime * (-1 / smoothTime * diff);
            return targetValue + inbetween;
        }

        public virtual void OnDrawGizmos()
        {
            // The Gizmos matrix is swapped to the camera's transform so the shapes can be drawn in
            // camera space, then restored so other gizmos are unaffected.
            if (ShowCameraFrustrum)
            {
                // Save current Gizmos settings
                Matrix4x4 oldMatrix = Gizmos.matrix;

                // Set Gizmos matrix to match camera's settings
                Gizmos.matrix = Matrix4x4.TRS(Camera.transform.position, Camera.transform.rotation, Camera.transform.localScale);

                if (Camera.orthographic)
                {
                    // Draw the frustum for an orthographic camera
                    float spread = Camera.farClipPlane - Camera.nearClipPlane;
                    float center = (Camera.farClipPlane + Camera.nearClipPlane) * 0.5f;
                    // The box spans the clip range around its midpoint; orthographicSize 5 at a
                    // 16:9 aspect gives a face of about 17.78 by 10.
                    Gizmos.DrawWireCube(new Vector3(0, 0, center), new Vector3(Camera.orthographicSize * 2 * Camera.aspect, Camera.orthographicSize * 2, spread));
                }
                else
                {
                    // Draw the frustum for a perspective camera
                    Gizmos.DrawFrustum(Vector3.zero, Camera.fieldOfView, Camera.farClipPlane, Camera.nearClipPlane, Camera.aspect);
                }

                // Restore the old Gizmos matrix
                Gizmos.matrix = oldMatrix;
            }
        }
    }
}
