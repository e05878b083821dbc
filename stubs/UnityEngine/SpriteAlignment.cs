// Stand-in for UnityEngine.SpriteAlignment (a sprite's pivot choice) and UnityEngine.ColorUtility
// (a colour as an HTML hex string).
namespace UnityEngine
{
    public enum SpriteAlignment
    {
        Center = 0,
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        LeftCenter = 4,
        RightCenter = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
        Custom = 9
    }

    public static class ColorUtility
    {
        /// <summary>"RRGGBB" in upper-case hex, from the colour's 0-255 channels.</summary>
        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return $"{c.r:X2}{c.g:X2}{c.b:X2}";
        }
    }
}
