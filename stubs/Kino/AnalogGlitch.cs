// Stand-in for Kino's analog glitch effect for the Post Processing Stack v2 (KinoPostProcessing.Glitch): its
// settings as the game drives them, and a renderer that pushes them into the effect's sheet and blits.
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace KinoPostProcessing.Glitch
{
    [Serializable]
    [PostProcess(typeof(AnalogGlitchRenderer), PostProcessEvent.AfterStack, "Kino/Analog Glitch")]
    public sealed class AnalogGlitch : PostProcessEffectSettings
    {
        public FloatParameter ScanLineJitter = new FloatParameter { value = 0f };

        /// <summary>A factor on the jitter; the game sets it to its pixel scale.</summary>
        public FloatParameter ScanLineJitterScale = new FloatParameter { value = 1f };
    }

    public sealed class AnalogGlitchRenderer : PostProcessEffectRenderer<AnalogGlitch>
    {
        public override void Render(PostProcessRenderContext context)
        {
            var sheet = context.propertySheets.Get(Shader.Find("Hidden/Kino/PostProcessing/AnalogGlitch"));
            sheet.properties.SetFloat("_ScanLineJitter", settings.ScanLineJitter);
            sheet.properties.SetFloat("_ScanLineJitterScale", settings.ScanLineJitterScale);
            RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination, sheet, 0);
        }
    }
}
