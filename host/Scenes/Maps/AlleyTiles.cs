// The alley's Pickle tilemap, as the editor leaves it under the map's "Tilemap" root: a floor layer and a
// wall layer that fades, tiles named "x - y" whose sprites draw with the tilemap's materials, and a
// SpriteBaker that binds the baked tile texture to the mesh under "CombinedSprites".
using Code.Game.Behaviours.Sprites;
using Code.Game.Pickle;
using Code.Utils;
using StandIn;
using UnityEngine;

namespace Host
{
    internal static class AlleyTiles
    {
        public static PickleTilemap Create(Transform root)
        {
            var tilemap = Build.Add<PickleTilemap>("AlleyTilemap", root);
            tilemap.TileMaps.Add(Engine.Art<Texture2D>("alley_tileset"));
            tilemap.TileMaterial = Engine.Art<Material>("RainTiles");
            tilemap.TileMaterialFade = Engine.Art<Material>("TilesFade");
            tilemap.TileMaterialTransparent = Engine.Art<Material>("TilesTransparent");
            Layer(tilemap, "AlleyFloor", tilemap.TileMaterial, "alley_floor", (0, 0), (1, 0), (0, 1), (1, 1)).IsFloor = true;
            Layer(tilemap, "AlleyWalls", tilemap.TileMaterialFade, "alley_wall", (0, 2), (1, 2)).IsFadeLayer = true;

            var baker = tilemap.gameObject.AddComponent<SpriteBaker>();
            baker.CombinedSprites = Build.Add<MeshRenderer>("CombinedSprites", tilemap.transform).gameObject;
            (baker.Material, baker.Texture) = (tilemap.TileMaterial, tilemap.TileMaps[0]);
            return tilemap;
        }

        private static PickleLayer Layer(PickleTilemap tilemap, string name, Material material, string sprite, params (int x, int y)[] tiles)
        {
            var layer = Build.Add<PickleLayer>(name, tilemap.transform);
            layer.TileMaterial = material;
            foreach (var (x, y) in tiles)
            {
                var renderer = Build.Add<SpriteRenderer>($"{x} - {y}", layer.transform);
                renderer.transform.localPosition = new Vector3(x, y, 0) * tilemap.TileSize;
                (renderer.sprite, renderer.sharedMaterial) = (Build.Sprite(sprite), material);
                var tile = renderer.gameObject.AddComponent<PickleTile>();
                (tile.SpriteRenderer, tile.TilePosition) = (renderer, new Point(x, y));
            }
            return layer;
        }
    }
}
