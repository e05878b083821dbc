/*
 * Draws the whirl effect in two passes. The source frame is first copied unchanged into a
 * temporary screen-sized texture, then blitted from that texture to the destination through the
 * whirl shader using the volume's angle.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace Code.Game.PostProcessing
{
	public sealed class WhirlRenderer : PostProcessEffectRenderer<Whirl>
	{
		private int renderTextureId;
		
		public override void Init()
		{
			renderTextureId = Shader.PropertyToID( "_WhirlRenderTextureId" );
		}

		public override void Render( PostProcessRenderContext context )
		{
			context.GetScreenSpaceTemporaryRT(context.command, renderTextureId, 24, context.sourceFormat, RenderTextureReadWrite.Default, FilterMode.Point, context.width, context.height);
			
			var sheet = context.propertySheets.Get( Shader.Find( "Hidden/PELTEFEN/PostProcessing/Whirl" ) );
			sheet.properties.SetFloat( "_Angle", settings.Angle );
			
			RuntimeUtilities.BlitFullscreenTriangle( context.command, context.source, renderTextureId, RuntimeUtilities.copySheet, 0 );
			RuntimeUtilities.BlitFullscreenTriangle( context.command, renderTextureId, context.destination, sheet, 0);
			// The release is queued after both blits, so the texture stays valid while they run
			// and is freed every frame.
			context.command.ReleaseTemporaryRT(renderTextureId);
		}
	}
}
