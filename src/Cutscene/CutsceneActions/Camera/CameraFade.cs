/*
 * Fades the world camera overlay over Time seconds with an InQuad ease and sets Complete from the
 * fade's callback. FadeOut fades to fully transparent black. Any other type fades to opaque black,
 * since the three-argument Color has alpha 1.
 */
using Code.Utils;
using DG.Tweening;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Camera {
    public class CameraFade : BaseCutsceneAction {
        public CameraFadeType CameraFadeType;
        public float Time = 1f;
        
        public override void PerformAction() {
            if (CameraFadeType == CameraFadeType.FadeOut) {
                SingletonMonoBehaviour<WorldController>.Instance.CameraFade.Fade(new Color(0, 0, 0, 0f), Time, () => Complete = true, Ease.InQuad);
                return;
            }

            SingletonMonoBehaviour<WorldController>.Instance.CameraFade.Fade(new Color(0, 0, 0), Time, FadeCompleteHandler, Ease.InQuad);
        }
        
        private void FadeCompleteHandler() {
            Complete = true;
        }
    }
}
