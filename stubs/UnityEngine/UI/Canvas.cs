// Stand-in for the rest of Unity's UI that the scripts touch: Canvas (with its render mode and camera),
// CanvasScaler, ScrollRect, the layout groups and LayoutRebuilder, RectTransformUtility,
// DrivenRectTransformTracker and TextAnchor. No layout is worked out and nothing is drawn; a canvas decides
// whether the graphics under it are shown, and a camera-space or world-space one is seen through its camera.
using System;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public sealed class Canvas : Behaviour
    {
        internal override bool UsesRectTransform => true;

        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        /// <summary>Brings layouts up to date before drawing; there is no layout pass here.</summary>
        public static void ForceUpdateCanvases() { }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0,
        AnchorMinX = 256,
        AnchorMinY = 512,
        AnchorMaxX = 1024,
        AnchorMaxY = 2048
    }

    /// <summary>Marks rect values as driven by a script for the editor; a player keeps no record.</summary>
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }

        public void Clear() { }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point of a world point as the camera sees it; with no camera, the point itself.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public class ScrollRect : MonoBehaviour
    {
        internal override bool UsesRectTransform => true;

        /// <summary>The scroll position from the bottom (0) to the top (1) of the content.</summary>
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        internal override bool UsesRectTransform => true;

        public TextAnchor childAlignment { get; set; }

        public virtual void CalculateLayoutInputVertical() { }
    }

    public class VerticalLayoutGroup : LayoutGroup { }

    public class GridLayoutGroup : LayoutGroup { }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
