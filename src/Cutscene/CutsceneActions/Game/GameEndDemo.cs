/*
 * Ends the demo by fading out music and environmental sound, then fading the camera to black over
 * one second. It then destroys the world objects and loads the main menu. Complete is never set.
 */
using Code.Utils;
using DG.Tweening;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Game {
    public class GameEndDemo : BaseCutsceneAction {

        public override void PerformAction() {
            SingletonMonoBehaviour<AudioController>.Instance.FadeOutSceneMusic();
            SingletonMonoBehaviour<AudioController>.Instance.FadeOutEnvironmentalFX();

            SingletonMonoBehaviour<WorldController>.Instance.CameraFade.Fade(new Color(0,0,0), 1, FadeCompleteHandler, Ease.InQuad);   
        }

        private void FadeCompleteHandler()
        {
            Destroy(SingletonMonoBehaviour<WorldController>.Instance.TilemapTransform.gameObject);
            Destroy(SingletonMonoBehaviour<WorldController>.Instance.SceneryTransform.gameObject);
            Destroy(SingletonMonoBehaviour<WorldController>.Instance.PlayerEntity.gameObject);
            Destroy(SingletonMonoBehaviour<WorldController>.Instance.gameObject);
            // Unity's Destroy takes effect at the end of the frame, so the WorldController
            // instance is still reachable for this call.
            SingletonMonoBehaviour<WorldController>.Instance.LoadLevel((int)JMGameScene.MainMenu);
        }
    }
}
