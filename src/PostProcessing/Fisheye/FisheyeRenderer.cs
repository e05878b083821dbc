/*
 * Draws the fisheye distortion. Render has lazyInit keep a texture that persists across frames and
 * matches the screen size, copies the frame into it, then blits it to the destination through the
 * fisheye shader with an aspect-scaled intensity. Release gives the texture back to the pool.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace Code.Game.PostProcessing.Fisheye
{
	public sealed class FisheyeRenderer : PostProcessEffectRenderer<global::Code.Game.PostProcessing.Fisheye.Fisheye>
	{
		
		private int renderTextureId;
		private RenderTexture tempRenderTexture;

		public override void Init()
		{
			renderTextureId = Shader.PropertyToID( "_FisheyeRenderTextureId" );
		}

		/// <summary>
		/// Takes the texture on first use or after it was lost, giving the lost one back. When the
		/// screen size changes it releases the texture, sets the new size and recreates it;
		/// otherwise it leaves the texture as is.
		/// </summary>
		private void lazyInit(PostProcessRenderContext context)
		{
			bool sizeChanged = false;
			if (tempRenderTexture == null || !tempRenderTexture.IsCreated())
			{
				if (tempRenderTexture != null) RenderTexture.ReleaseTemporary(tempRenderTexture);
				tempRenderTexture = context.GetScreenSpaceTemporaryRT(0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
				tempRenderTexture.hideFlags = HideFlags.DontSave;
				tempRenderTexture.filterMode = FilterMode.Point;
			}
			else if (tempRenderTexture.width != context.width || tempRenderTexture.height != context.height)
			{
				tempRenderTexture.Release();
				tempRenderTexture.width = context.width;
				tempRenderTexture.height = context.height;
				sizeChanged = true;
			}
			
			if (sizeChanged) {
				tempRenderTexture.Create();
			}
		}

		public override void Release()
		{
			if (tempRenderTexture != null) RenderTexture.ReleaseTemporary(tempRenderTexture);
			tempRenderTexture = null;
		}

		public override void Render( PostProcessRenderContext context )
		{
			lazyInit(context);
			var sheet = context.propertySheets.Get(Shader.Find("Hidden/PELTEFEN/PostProcessing/Fisheye"));

			float aspectCorrect = (context.width * 1f / (context.height * 1f));
			float max = 0.15625f;
			// Only the horizontal strength is scaled by the width-to-height ratio. At 1920×1080
			// with both strengths at 0.05, x is 0.05 × 1.778 × 0.15625 ≈ 0.0139 and y is 0.05 ×
			// 0.15625 ≈ 0.0078, and the pair is repeated in zw.
			var intensity = new Vector4(settings.StrengthX * aspectCorrect * max, settings.StrengthY * max, settings.StrengthX * aspectCorrect * max, settings.StrengthY * max);
			sheet.properties.SetVector("_Intensity", intensity);
			
			RuntimeUtilities.BlitFullscreenTriangle( context.command, context.source, tempRenderTexture, RuntimeUtilities.copySheet, 0 );
			RuntimeUtilities.BlitFullscreenTriangle( context.command, tempRenderTexture, context.destination, sheet, 0);
		}
	}
}
