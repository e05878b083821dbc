// Stand-in for Unity's texture and art assets: Texture, Texture2D, RenderTexture and their enums, Sprite,
// Font, Mesh and TextAsset. No pixels reach a screen; the sizes, settings and set pixels are kept. A
// placeholder texture or sprite is blank, 16x16 px (a sprite at 16 pixels per unit) unless its JSON says
// otherwise, e.g. {"name": "tiles", "width": 64, "height": 32}.
using System;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public enum TextureFormat { ARGB32 = 5 }

    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public class Texture : Object
    {
        public int width { get; set; } = 16;
        public int height { get; set; } = 16;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        [NonSerialized] private Color[] pixels;

        internal Texture2D() { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = Math.Max(0, width);
            this.height = Math.Max(0, height);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            pixels ??= new Color[width * height];
            pixels[y * width + x] = color;
        }

        // Apply uploads the pixels to the GPU; here they are already where they stay.
        public void Apply() { }
    }

    public sealed class RenderTexture : Texture
    {
        private bool created;

        public RenderTexture(int width, int height, int depth,
            RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
        {
            this.width = width;
            this.height = height;
        }

        public bool IsCreated() => created;

        public bool Create() => created = true;

        public void Release() => created = false;

        /// <summary>Gives a temporary texture back: here it is released, as nothing pools them.</summary>
        public static void ReleaseTemporary(RenderTexture temp) => temp.Release();
    }

    public sealed class Sprite : Object
    {
        private Texture2D textureValue;
        private Vector2? pivotValue;

        internal Sprite() { }

        /// <summary>The sprite's place in its texture, in pixels.</summary>
        public Rect rect { get; internal set; } = new Rect(0, 0, 16, 16);

        public float pixelsPerUnit { get; internal set; } = 16;

        /// <summary>The pivot in pixels from the rect's bottom left; its centre unless set.</summary>
        public Vector2 pivot
        {
            get => pivotValue ?? rect.size * 0.5f;
            internal set => pivotValue = value;
        }

        public Vector4 border { get; internal set; }

        /// <summary>The sprite's blank texture, just its size, named as the sprite.</summary>
        public Texture2D texture => textureValue ??= new Texture2D((int)rect.xMax, (int)rect.yMax) { name = name };

        /// <summary>Local bounds of the sprite's quad, in units, around its pivot.</summary>
        public Bounds bounds
        {
            get
            {
                var size = rect.size / pixelsPerUnit;
                var center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0), new Vector3(size.x, size.y, 0));
            }
        }

        /// <summary>Texture coordinates of the quad's corners: bottom left, bottom right, top left, top right.</summary>
        public Vector2[] uv
        {
            get
            {
                var t = texture;
                var r = rect;
                float x0 = r.xMin / t.width, x1 = r.xMax / t.width, y0 = r.yMin / t.height, y1 = r.yMax / t.height;
                return new[] { new Vector2(x0, y0), new Vector2(x1, y0), new Vector2(x0, y1), new Vector2(x1, y1) };
            }
        }
    }

    public sealed class Font : Object
    {
        private Material materialValue;

        /// <summary>The font's material, whose main texture holds the glyphs.</summary>
        public Material material => materialValue ??= new Material
        {
            name = "Font Material",
            mainTexture = new Texture2D(256, 256) { name = "Font Texture" }
        };
    }

    public sealed class Mesh : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }
}
