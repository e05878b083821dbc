/*
 * Tilemap root holding the tile size, source textures, rain tile objects and the materials for
 * normal, fade and transparent tiles; PickleLayer finds it as a parent to read TileSize.
 */
using System.Collections.Generic;
using Code.Game.Behaviours.Sprites;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game.Pickle {
	[SelectionBase]
	public class PickleTilemap : MonoBehaviour {
		public const string RAIN_LAYER_NAME = "Rain Layer";

		public int TileSize = 32;

		public List<Texture2D> TileMaps = new List<Texture2D>();
		public List<GameObject> RainTiles = new List<GameObject>();
			
		public Material TileMaterial;
		public Material TileMaterialFade;
		public Material TileMaterialTransparent;

		/// <summary>
		/// Calls ResetTexture on each SpriteBaker below this object; inactive objects are skipped
		/// because GetComponentsInChildren leaves them out by default.
		/// </summary>
		[Button]
		public void ResetTilemapRenderers()
		{
			var spriteBakers = GetComponentsInChildren<SpriteBaker>();
			foreach (var spriteBaker in spriteBakers)
			{
				spriteBaker.ResetTexture();
			}
		}
	}
}
