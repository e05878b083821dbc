/*
 * Settings for a whirl effect that WhirlRenderer draws after the stack, with one angle held
 * between -1 and 1 in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Code.Game.PostProcessing {
	[Serializable]
	[PostProcess(typeof(WhirlRenderer), PostProcessEvent.AfterStack, "JM/Whirl", true)]
	public sealed class Whirl : PostProcessEffectSettings
	{
		[Range(-1,1), Tooltip("Whirl angle")]
		public FloatParameter Angle = new FloatParameter { value = 0.0f };
	}
}
