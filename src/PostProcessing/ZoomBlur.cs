/*
 * Declares the zoom blur's single strength setting for post-processing volumes, runs the effect
 * after the built-in stack and hands drawing to ZoomBlurRenderer.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace Code.Game.PostProcessing {
	[Serializable]
	[PostProcess(typeof(ZoomBlurRenderer), PostProcessEvent.AfterStack, "PELTEFEN/Zoom Blur", true)]
	public sealed class ZoomBlur : PostProcessEffectSettings
	{

		[Range(0f, 1f), Tooltip("Blur strength")]
		public FloatParameter Strength = new FloatParameter {
			value = 1f
		};

	}
}
