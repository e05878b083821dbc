/*
 * Plain data classes for a tilemap. A map holds its tile size, its width and height in tiles, and
 * its layers; each layer is a named, numbered list of tiles with position, tile number, rotation,
 * flip and index.
 */
using System.Collections.Generic;

namespace Code.Game.World
{
    public class PyxelEditTilemapTile
    {
        public int y;
        public int x;
        public int tile;
        public int rot;
        public bool flipX;
        public int index;
    }

    public class PyxelEditTilemapLayer
    {
        public List<PyxelEditTilemapTile> tiles;
        public string name;
        public int number;
    }

    public class PyxelEditTilemap
    {
        public int tilewidth;
        public int tileheight;
        public int tileswide;
        public int tileshigh;
        public List<PyxelEditTilemapLayer> layers;
    }
}
