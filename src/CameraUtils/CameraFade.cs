using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.CameraUtils
{
	public class CameraFade : MonoBehaviour
	{
		
		public Image OverlayImage;
		public Color CurrentColor;

		private Tween fadeTween;
		
		private void Awake()
		{
			OverlayImage.color = CurrentColor;
			
			//if the current color is clear, then we should turn off the overlay image
			if (CurrentColor == Color.clear) OverlayImage.enabled = false;
		}
		
		public void Fade(Color toColor, float duration)
		{
			Fade(CurrentColor, toColor, duration, null, Ease.InQuad);
		}

		public void Fade(Color toColor, float duration, Ease ease)
		{
			Fade(CurrentColor, toColor, duration, null, ease);
		}
		
		public void Fade(Color toColor, float duration, TweenCallback callback = null, Ease ease = Ease.InQuad)
		{
			Fade(CurrentColor, toColor, duration, callback, ease);
		}
		
		public void Fade(Color fromColor, Color toColor, float duration, TweenCallback callback = null, Ease ease = Ease.InQuad)
		{
			// A fade still running stops here, and this one goes on from the colour it reached.
			if (fadeTween.IsPlaying()) fromColor = OverlayImage.color;
			fadeTween.Kill();

			OverlayImage.enabled = true;
			OverlayImage.color = fromColor;
			
			fadeTween = OverlayImage.DOColor(toColor, duration).SetEase(ease).OnComplete(() =>
			{
				callback?.Invoke();
				
				//if the image is clear then we can disable the image
				if (toColor == Color.clear) OverlayImage.enabled = false;
			});
			
			CurrentColor = toColor;
		}
	}
}
