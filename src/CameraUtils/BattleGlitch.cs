/*
 * Plays a timed screen distortion through a post-processing volume. Awake caches the camera fade
 * and the fisheye, analog glitch, whirl and zoom blur settings from the volume's profile, then
 * builds a paused sequence. Each DoGlitch call rebuilds that sequence with fresh random choices,
 * raises the volume weight and plays it. The sequence ramps scan-line jitter over the whole
 * duration, runs either a fisheye swing or a zoom blur with whirl in its last two thirds, and
 * starts a fade to black FadeDuration before the end.
 */
using Code.Utils;
using DG.Tweening;
using KinoPostProcessing.Glitch;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Code.Game.CameraUtils
{
    public class BattleGlitch : JMMonoBehaviour
    {

        public PostProcessVolume PostProcessVolume;

        public bool UseSharedProfile = false;
        public float Duration = 2f;
        public float FadeDuration = 0.5f;
        public float FisheyeXAmount = 3.4f;
        public float FisheyeYAmount = 7.3f;
        public float AnalogGlitchJitterAmount = 0.7f;
        [BoxGroup("Zoom Whirl")]
        public bool UseZoomWhirl = true;
        [Range(0, 100)]
        [BoxGroup("Zoom Whirl")]
        public float PercentChanceOfZoomWhirl = 50;
        [BoxGroup("Zoom Whirl")]
        public float ZoomAmount = 1;
        [BoxGroup("Zoom Whirl")]
        public float WhirlAngle = 1f;

        private Sequence glitchSequence;
        private CameraFade cameraFade;
        private PostProcessProfile profile;

        private Code.Game.PostProcessing.Fisheye.Fisheye fisheye;
        private AnalogGlitch analogGlitch;
        private Code.Game.PostProcessing.Whirl whirl;
        private Code.Game.PostProcessing.ZoomBlur zoomBlur;

        private Sequence postProcessSequence;

        public void Awake()
        {

            // Without a GameController nothing is cached or built, and initialisePostProcessing
            // also reads the game scale from it.
            if (GameController.Instance == null) return;

            if (WorldController.Instance != null)
            {
                cameraFade = WorldController.Instance.CameraFade;
            }

            if (PostProcessVolume != null)
            {

                profile = UseSharedProfile ? PostProcessVolume.sharedProfile : PostProcessVolume.profile;

                profile.TryGetSettings(out fisheye);
                profile.TryGetSettings(out analogGlitch);
                profile.TryGetSettings(out whirl);
                profile.TryGetSettings(out zoomBlur);

                initialisePostProcessing();
            }

        }

        /// <summary>
        /// Resets every effect value to its starting point, rolls the random choices and rebuilds
        /// postProcessSequence paused with the volume weight at 0. DoGlitch calls it first so that
        /// each glitch starts from these values.
        /// </summary>
        private void initialisePostProcessing()
        {

            analogGlitch.enabled.value = true;
            analogGlitch.ScanLineJitterScale.value = GameController.Instance.GetGameScale();
            analogGlitch.ScanLineJitter.value = 0f;

            fisheye.enabled.value = true;
            fisheye.StrengthX.value = 0f;
            fisheye.StrengthY.value = 0f;

            whirl.Angle.value = 0f;

            zoomBlur.Strength.value = 0f;

            float fisheyeX = FisheyeXAmount;
            float fisheyeY = FisheyeYAmount;

            // Integer Range excludes 1000, so the draws 701 to 999 flip the sign, which is 299 of
            // 1000 outcomes or about 30%.
            if (UnityEngine.Random.Range(0, 1000) > 700) fisheyeX *= -1;
            if (UnityEngine.Random.Range(0, 1000) > 700) fisheyeY *= -1;

            // Both the inspector flag and the roll must pass, otherwise the fisheye branch runs.
            bool useZoomWhirl = UnityEngine.Random.Range(0, 1000) < PercentChanceOfZoomWhirl * 10 && UseZoomWhirl;

            float whirlDir = 1;
            if (UnityEngine.Random.Range(0, 1000) > 500) whirlDir = -1;

            // With the defaults, Duration 2 gives a delay of about 0.667 s, a round phase of about
            // 1.333 s and the fade start at 1.5 s.
            var roundStartDelay = Duration / 3f;
            var roundDuration = Duration - roundStartDelay;
            var fadeAtTime = Duration - FadeDuration;
            var roundFisheyeDuration = 0.75f;
            var roundFisheyeInDuration = 0.25f;

            postProcessSequence.Kill(); // the paused one from Awake, or the last glitch's
            postProcessSequence = DOTween.Sequence();

            postProcessSequence.Append(DOTween.To(() => analogGlitch.ScanLineJitter.value, x => analogGlitch.ScanLineJitter.value = x, AnalogGlitchJitterAmount, Duration).SetEase(Ease.OutQuad));
            if (!useZoomWhirl)
            {
                postProcessSequence.Insert(roundStartDelay, DOTween.To(() => fisheye.StrengthX.value, x => fisheye.StrengthX.value = x, fisheyeX, roundDuration * roundFisheyeDuration).SetEase(Ease.InOutSine));
                postProcessSequence.Insert(roundStartDelay, DOTween.To(() => fisheye.StrengthY.value, x => fisheye.StrengthY.value = x, fisheyeY, roundDuration * roundFisheyeDuration).SetEase(Ease.InOutSine));

                // The second stage starts where the first ends and swings to the opposite
                // strength. With Duration 2 the first stage runs from 0.667 s to 1.667 s (1.333 ×
                // 0.75), and this one runs to 2.0 s (1.333 × 0.25).
                postProcessSequence.Insert(roundStartDelay + (roundDuration * roundFisheyeDuration), DOTween.To(() => fisheye.StrengthX.value, x => fisheye.StrengthX.value = x, -fisheyeX, roundDuration * roundFisheyeInDuration).SetEase(Ease.InOutSine));
                postProcessSequence.Insert(roundStartDelay + (roundDuration * roundFisheyeDuration), DOTween.To(() => fisheye.StrengthY.value, x => fisheye.StrengthY.value = x, -fisheyeY, roundDuration * roundFisheyeInDuration).SetEase(Ease.InOutSine));
            }
            else
            {
                postProcessSequence.Insert(roundStartDelay, DOTween.To(() => zoomBlur.Strength.value, x => zoomBlur.Strength.value = x, ZoomAmount, roundDuration).SetEase(Ease.InOutSine));
                postProcessSequence.Insert(roundStartDelay, DOTween.To(() => whirl.Angle.value, x => whirl.Angle.value = x, WhirlAngle * whirlDir, roundDuration).SetEase(Ease.InOutSine));

            }

            postProcessSequence.InsertCallback(fadeAtTime, () => cameraFade.Fade(Color.black, FadeDuration));
            // These intervals extend the sequence past the 2 s jitter tween to 2.75 s. OnComplete
            // then fires only after the half-second fade and a further 0.25 s hold.
            postProcessSequence.AppendInterval(FadeDuration);
            postProcessSequence.AppendInterval(0.25f);

            postProcessSequence.Pause();

            PostProcessVolume.weight = 0;
        }

        public void DoGlitch(TweenCallback callback = null)
        {
            initialisePostProcessing();

            PostProcessVolume.weight = 1;

            // The callback runs while the effect is still visible, and the weight is dropped after
            // it.
            postProcessSequence.OnComplete(() =>
            {
                callback?.Invoke();
                PostProcessVolume.weight = 0;
            });

            postProcessSequence.Play();
        }
    }
}
