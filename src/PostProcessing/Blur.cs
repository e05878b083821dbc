/*
 * Settings for a blur effect that BlurEffect draws after the rest of the stack; the final true
 * lets the effect show in the scene view too.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Code.Game.PostProcessing
{
	[Serializable]
	[PostProcess(typeof(BlurEffect), PostProcessEvent.AfterStack, "JM/Blur", true)]
	public sealed class Blur : PostProcessEffectSettings
	{
		public BlurModeParameter Mode = new BlurModeParameter();
		public IntParameter Downsample = new IntParameter() {value = 1};
		public IntParameter BlurIterations = new IntParameter() {value = 1};
		public FloatParameter BlurSize = new FloatParameter() {value = 3.0f};
	}

	/// <summary>
	/// Wraps the BlurEffect.Mode enum so that volumes can override it like the other parameters.
	/// </summary>
	[Serializable]
	public sealed class BlurModeParameter : ParameterOverride<BlurEffect.Mode> {}
}
