/*
 * Draws the blur of the Blur settings. The frame is downsampled (halved Downsample times) into a
 * temporary texture through the blur shader, then blurred BlurIterations times, each iteration a
 * vertical pass into a second temporary texture and a horizontal pass back, with a spread of
 * BlurSize scaled to the downsampled size and widened by one texel per iteration. The result is
 * blitted to the destination and both temporary textures are released. Mode selects the pass pair
 * of the shader: a gaussian kernel or a cheaper box kernel.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace Code.Game.PostProcessing
{
	public sealed class BlurEffect : PostProcessEffectRenderer<Blur>
	{
		public enum Mode
		{
			Gaussian = 0,
			Box = 1
		}

		private const int DownsamplePass = 0;

		private int downsampledTextureId;
		private int blurredTextureId;

		public override void Init()
		{
			downsampledTextureId = Shader.PropertyToID( "_BlurDownsampledTextureId" );
			blurredTextureId = Shader.PropertyToID( "_BlurBlurredTextureId" );
		}

		public override void Render( PostProcessRenderContext context )
		{
			var command = context.command;
			var sheet = context.propertySheets.Get( Shader.Find( "Hidden/PELTEFEN/PostProcessing/Blur" ) );

			var downsample = settings.Downsample.value;
			var widthMod = 1.0f / ( 1 << downsample );
			var width = context.width >> downsample;
			var height = context.height >> downsample;
			// Vertical and horizontal passes: 1 and 2 for the gaussian kernel, 3 and 4 for the box.
			var verticalPass = settings.Mode.value == Mode.Gaussian ? 1 : 3;

			context.GetScreenSpaceTemporaryRT( command, downsampledTextureId, 0, context.sourceFormat, RenderTextureReadWrite.Default, FilterMode.Bilinear, width, height );
			context.GetScreenSpaceTemporaryRT( command, blurredTextureId, 0, context.sourceFormat, RenderTextureReadWrite.Default, FilterMode.Bilinear, width, height );

			sheet.properties.SetFloat( "_BlurSize", settings.BlurSize.value * widthMod );
			RuntimeUtilities.BlitFullscreenTriangle( command, context.source, downsampledTextureId, sheet, DownsamplePass );

			for ( var iteration = 0; iteration < settings.BlurIterations.value; iteration++ )
			{
				sheet.properties.SetFloat( "_BlurSize", settings.BlurSize.value * widthMod + iteration );
				RuntimeUtilities.BlitFullscreenTriangle( command, downsampledTextureId, blurredTextureId, sheet, verticalPass );
				RuntimeUtilities.BlitFullscreenTriangle( command, blurredTextureId, downsampledTextureId, sheet, verticalPass + 1 );
			}

			RuntimeUtilities.BlitFullscreenTriangle( command, downsampledTextureId, context.destination, RuntimeUtilities.copySheet, 0 );

			command.ReleaseTemporaryRT( downsampledTextureId );
			command.ReleaseTemporaryRT( blurredTextureId );
		}
	}
}
