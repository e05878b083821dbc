/*
 * Pairs a sprite with the input key type it stands for, forming one entry of an InputIconSet.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game.Input
{
	[Serializable]
	public class ActionIcon
	{
		[PreviewField]
		public Sprite Icon;
		public InputKeyType InputKeyType;
	}
}
