/*
 * Stores a tile's grid position, sprite renderer and rain flag. Because it also runs in edit mode,
 * Awake and OnEnable fill in the cached transform and renderer when they are unset and rebuild a
 * label from the position, rain state and sprite texture name.
 */
using Code.Utils;
using UnityEngine;

namespace Code.Game.Pickle {
	[ExecuteInEditMode]
	public class PickleTile : MonoBehaviour
	{
		public Point TilePosition;
		public SpriteRenderer SpriteRenderer;
		public bool HasRain = false;

		
		
		private Transform cachedTransform;
		
		private string tileLabel;
		
		private void Awake()
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}

			if (SpriteRenderer == null)
			{
				SpriteRenderer = GetComponent<SpriteRenderer>();
			}
			
			getTileLabel();
		}

		private void OnEnable()
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}
			
			if (SpriteRenderer == null)
			{
				SpriteRenderer = GetComponent<SpriteRenderer>();
			}
			
			getTileLabel();
		}

		/// <summary>
		/// The renderer is looked up first so a material can still be set when the field is
		/// unassigned.
		/// </summary>
		public void SetMaterial(Material material)
		{
			if (SpriteRenderer == null)
			{
				SpriteRenderer = GetComponent<SpriteRenderer>();
			}
			
			SpriteRenderer.material = material;
		}

		private void getTileLabel()
		{
			tileLabel = $"{TilePosition.x},{TilePosition.y} - {(HasRain ? "Rain" : "Normal")} - {SpriteRenderer.sprite.texture.name}";
		}
	}
}
