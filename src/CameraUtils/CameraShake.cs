/*
 * Shakes the camera when a camera-shake event arrives and returns it to its resting position when
 * the shake finishes or an end event arrives. Shake records the resting position and starts a
 * DOTween position shake. OnShakeComplete restores that position and clears both its own flag and
 * BattleDamage's shared IsShaking flag.
 */
using Code.Events;
using Code.Game.Battle.Behaviours;
using Code.Utils;
using DG.Tweening;
using UnityEngine;

namespace Code.Game.CameraUtils
{
    public class CameraShake : JMMonoBehaviour
    {
        public Camera Camera;

        private Transform cameraTransform;
        private Vector3 preShakeCameraPosition = Vector3.zero;
        private Sequence shakeSequence;
        private bool isShaking;

        private void Awake()
        {
            cameraTransform = transform;
            preShakeCameraPosition = cameraTransform.localPosition;
            
            AddListener<Events.EventTypes.CameraShakeEvent>(OnShake);
            AddListener<Events.EventTypes.CameraShakeEndEvent>(OnShakeEnd);
        }

        public void OnShake(Events.EventTypes.CameraShakeEvent cameraShakeEvent) => Shake(cameraShakeEvent.Amount, cameraShakeEvent.Duration, cameraShakeEvent.Vibration, cameraShakeEvent.Randomness, cameraShakeEvent.Fade);
        public void OnShakeEnd(Events.EventTypes.CameraShakeEndEvent cameraShakeEvent)
        {
            // Pausing first stops the tween from moving the camera again after it has been put
            // back.
            shakeSequence.Pause();
            OnShakeComplete();
        }

        public void Shake(float amount, float duration, int vibration, float randomness, bool fade = false)
        {
            // Only the first of overlapping shakes records the position, so a shake started
            // mid-shake still restores to the original rest point and not to a shaken one.
            if (!isShaking) preShakeCameraPosition = cameraTransform.localPosition;

            isShaking = true;

            shakeSequence.Kill(); // a shake still running would fight this one over the position
            shakeSequence = DG.Tweening.DOTween.Sequence();
            // Offsets x and y by up to amount and leaves z alone; the snapping flag keeps the
            // shaken values whole.
            shakeSequence.Append(cameraTransform.DOShakePosition(duration, new Vector3(amount, amount, 0), vibration, randomness, true, fade));
            shakeSequence.OnComplete(OnShakeComplete);
            shakeSequence.Play();
        }

        public void OnShakeComplete()
        {
            isShaking = false;
            BattleDamage.IsShaking = false;
            cameraTransform.localPosition = preShakeCameraPosition;
        }
    }
}
