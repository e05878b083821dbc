/*
 * Draws the zoom blur in two passes. The frame is copied unchanged into a temporary screen-sized
 * texture, then blitted to the destination through the zoom blur shader using the volume's
 * strength.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace Code.Game.PostProcessing
{
	public sealed class ZoomBlurRenderer : PostProcessEffectRenderer<ZoomBlur>
	{
		private int renderTextureId;
		public override void Init()
		{
			renderTextureId = Shader.PropertyToID( "_ZoomBlurRenderTextureId" );
		}

		public override void Render( PostProcessRenderContext context )
		{
			// The texture is allocated with a 24-bit depth buffer, point filtering and the
			// source's format and size, and it is released once both blits are queued.
			context.GetScreenSpaceTemporaryRT(context.command, renderTextureId, 24, context.sourceFormat, RenderTextureReadWrite.Default, FilterMode.Point, context.width, context.height);
			
			var sheet = context.propertySheets.Get(Shader.Find("Hidden/PELTEFEN/PostProcessing/ZoomBlur"));
			sheet.properties.SetFloat("_Strength", settings.Strength);
			
			RuntimeUtilities.BlitFullscreenTriangle( context.command, context.source, renderTextureId, RuntimeUtilities.copySheet, 0 );
			RuntimeUtilities.BlitFullscreenTriangle( context.command, renderTextureId, context.destination, sheet, 0);
			context.command.ReleaseTemporaryRT(renderTextureId);
		}
	}
}
