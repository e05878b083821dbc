/*
 * Plays a one-shot melt wipe by feeding elapsed time to the sprite's shader. StartEffect or the
 * inspector sets StartWipe, and Update consumes it and restarts the clock. Each frame until
 * Duration passes, including that last frame, Update pushes time, duration, column count and the y
 * of the sprite's first UV to the material. Requests made while busy start after the run ends.
 */
using Code.Utils;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace Code.Game.Behaviours.SpriteFX
{
	public class DoomMelt : JMMonoBehaviour
	{
		public SpriteRenderer SpriteRenderer;
		public Material Material;
		public bool StartWipe = false;
		public float Columns = 1f;
		public float Duration = 1f;

		private bool busy;
		private float currentTime;

		public void Start()
		{
			if (SpriteRenderer == null)
			{
				SpriteRenderer = GetComponent<SpriteRenderer>();

				if (Columns <= 1f)
				{
					Columns = SpriteRenderer.sprite.texture.width;
				}
			}

			if (Material == null && SpriteRenderer != null)
			{
				Material = SpriteRenderer.material;
			}
		}

		public void Update()
		{
			if (!busy && StartWipe)
			{
				StartWipe = !StartWipe;
				currentTime = 0f;
				busy = true;
			}

			if (busy)
			{
				currentTime += Time.deltaTime;

				if (currentTime > Duration)
				{
					busy = !busy;
				}

				Material.SetFloat("_CurrentTime", currentTime);
				Material.SetFloat("_Duration", Duration);
				Material.SetFloat("_Columns", Columns);
				Material.SetFloat("_ColumnOffset", SpriteRenderer.sprite.uv[0].y);
			}
		}

		public void StartEffect()
		{
			StartWipe = true;
		}
	}
}
