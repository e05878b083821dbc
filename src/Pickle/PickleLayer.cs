/*
 * Per-layer flags plus three inspector buttons for editing the tiles below this object. Collider
 * creation and rain marking act only when IsFloor is set, while the position reset runs on every
 * PickleTile below and reads its coordinates from the tile's name.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game.Pickle {
	public class PickleLayer : MonoBehaviour
	{
		public bool IsFloor;
		public bool AddColliders;
		public bool IsRain;
		public bool IsFadeLayer;

		public Material TileMaterial;
		
		[Button]
		public void CreateMissingColliders()
		{
			if (IsFloor)
			{
				var tilemap = GetComponentInParent<PickleTilemap>();
				if (tilemap != null)
				{
					foreach (Transform tile in transform)
					{
						var boxCollider = tile.GetComponent<BoxCollider>();
						var size = tilemap.TileSize;

						if (boxCollider == null)
						{
							boxCollider = tile.gameObject.AddComponent<BoxCollider>();
						}
						
						// Each direct child gets a box one tile square and 4 deep, offset by half
						// its size so the box starts at the tile's origin. With TileSize 32 the
						// size is (32,32,4) and the centre (16,16,2).
						boxCollider.size = new Vector3(size, size, 4f);
						boxCollider.center = new Vector3(size / 2f, size / 2f, 2f);
						
						tile.gameObject.layer = LayerMask.NameToLayer("Floor");
					}
				}
				else
				{
					Debug.Log("No tilemap");
				}
			}
		}
		
		[Button]
		public void SetAllTilesAsRainTiles()
		{
			if (IsFloor)
			{
				var pickleTiles = GetComponentsInChildren<PickleTile>();
				foreach (var pickleTile in pickleTiles)
				{
					pickleTile.HasRain = true;
				}
			}
		}
		
		[Button]
		public void ResetTilePositionsFromName()
		{
			var pickleTiles = GetComponentsInChildren<PickleTile>();
			foreach (var pickleTile in pickleTiles)
			{
				// A name such as "3 - 7" gives (3,7); any further " - " parts are ignored, and a
				// non-numeric first or second part makes int.Parse throw.
				var parts = pickleTile.gameObject.name.Split(new []{" - "}, System.StringSplitOptions.None);

				var x = int.Parse(parts[0]);
				var y = int.Parse(parts[1]);

				pickleTile.TilePosition = new Utils.Point(x, y);
			}
		}
	}
}
