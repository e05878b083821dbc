/*
 * Holds the fisheye effect's horizontal and vertical strengths for post-processing volumes; the
 * effect runs after the built-in stack and is drawn by FisheyeRenderer.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace Code.Game.PostProcessing.Fisheye {
	[Serializable]
	[PostProcess(typeof(FisheyeRenderer), PostProcessEvent.AfterStack, "PELTEFEN/Fisheye", true)]
	public sealed class Fisheye : PostProcessEffectSettings
	{

		[Range(-3.5f, 3.5f)]
		public FloatParameter StrengthX = new FloatParameter {
			value = 0.05f
		};
		
		/// <summary>
		/// The vertical range is five times the horizontal one, and both strengths start at 0.05.
		/// </summary>
		[Range(-17.5f, 17.5f)]
		public FloatParameter StrengthY = new FloatParameter {
			value = 0.05f
		};

	}
}
