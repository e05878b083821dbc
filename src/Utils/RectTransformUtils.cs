/*
 * Finds a point on the edge of a UI rect, in the canvas's space: its offset from the canvas's
 * position, in screen units (the caller divides by the canvas scale).
 */
using UnityEngine;

namespace Code.Utils
{
    public enum RectPivot
    {
        TopCenter,
        TopRight,
        CenterLeft,
        CenterRight,
        BottomCenter
    }

    public static class RectTransformUtils
    {
        public static Vector2 GetUiSpaceRectPoint(RectTransform rectTransform, Canvas canvas, RectPivot rectPivot)
        {
            Rect rect = rectTransform.rect;
            Vector2 localPoint;
            switch (rectPivot)
            {
                case RectPivot.TopCenter:
                    localPoint = new Vector2(rect.center.x, rect.yMax);
                    break;
                case RectPivot.TopRight:
                    localPoint = new Vector2(rect.xMax, rect.yMax);
                    break;
                case RectPivot.CenterLeft:
                    localPoint = new Vector2(rect.xMin, rect.center.y);
                    break;
                case RectPivot.CenterRight:
                    localPoint = new Vector2(rect.xMax, rect.center.y);
                    break;
                default:
                    localPoint = new Vector2(rect.center.x, rect.yMin);
                    break;
            }
            return rectTransform.TransformPoint(localPoint) - canvas.transform.position;
        }
    }
}
