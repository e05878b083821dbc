/*
 * Draws a UI line between chosen pivot points of two RectTransforms by writing the point list of a
 * UILineRenderer, and it also runs in the editor. UpdatePoints converts both pivots to canvas UI
 * space and divides out the CanvasScaler factor. It then builds a straight, one-corner or
 * two-corner path, depending on Segments. It runs on Awake, OnEnable and Start, and from Update on
 * the first frame or when either pivot choice changes; moving the rects alone does not redraw the
 * line.
 */
using UnityEngine;
using UnityEngine.UI;
using Code.Utils;
using UnityEngine.UI.Extensions;

namespace Code.Game.Gui.Widgets
{
    [ExecuteInEditMode]
    public class LineUiJoiner : MonoBehaviour
    {
        public Canvas Canvas;
        public UILineRenderer UiLineRenderer;
        public RectTransform FromRectTransform;
        public RectPivot FromRectPivot;
        public RectTransform ToRectTransform;
        public RectPivot ToRectPivot;

        [Range(1, 3)]
        public int Segments = 1;
        public float SamePivotDistance = 2.0f;

        /// <summary>
        /// The last pivots used, which Update compares against to detect inspector changes.
        /// </summary>
        private RectPivot cachedFromRectPivot = RectPivot.TopRight;
        private RectPivot cachedToRectPivot = RectPivot.TopRight;
        private bool firstRun = true;

        public void Start()
        {
            UpdatePoints();
        }

        public void Awake()
        {
            UpdatePoints();
        }

        public void OnEnable()
        {
            UpdatePoints();
        }

        private void Update()
        {
            if(firstRun || cachedFromRectPivot != FromRectPivot || cachedToRectPivot != ToRectPivot)
            {
                UpdatePoints();
                firstRun = false;
            }
        }

        public void UpdatePoints()
        {
            CanvasScaler canvasScaler = Canvas.GetComponent<CanvasScaler>();
            float scaleFactor = 1.0f;
            // Without a CanvasScaler, the points are used unscaled.
            if(canvasScaler != null)
            {
                scaleFactor = canvasScaler.scaleFactor;
            }

            cachedFromRectPivot = FromRectPivot;
            cachedToRectPivot = ToRectPivot;

            Vector2 fromPoint = new Vector2();
            Vector2 toPoint = new Vector2();
            fromPoint = RectTransformUtils.GetUiSpaceRectPoint(FromRectTransform, Canvas, cachedFromRectPivot) / scaleFactor;
            toPoint = RectTransformUtils.GetUiSpaceRectPoint(ToRectTransform, Canvas, cachedToRectPivot) / scaleFactor;

            // Values outside 1–3 leave the existing Points unchanged; the Range attribute only
            // limits the inspector.
            if(Segments == 1)
            {
                UiLineRenderer.Points = new Vector2[2] {fromPoint, toPoint};
            }
            else if(Segments == 2)
            {
                // The corner sits at the from point's x and the to point's y, giving a vertical
                // run followed by a horizontal one.
                Vector2 pivot = new Vector2(fromPoint.x, toPoint.y);
                UiLineRenderer.Points = new Vector2[3] {fromPoint, pivot, toPoint};
            }
            else if(Segments == 3)
            {
                // The default Z shape bends at half the height: from (0,0) to (10,20) gives bends
                // at (0,10) and (10,10).
                Vector2 pivotMid = new Vector2(fromPoint.x, fromPoint.y + (toPoint.y - fromPoint.y) / 2.0f);
                Vector2 pivotMidb = new Vector2(toPoint.x, toPoint.y - (toPoint.y - fromPoint.y) / 2.0f);
                // The common use case for lines n the pause menu is from one edge of a panel to another, perpendicular - so try to do that.
                if(FromRectPivot == ToRectPivot)
                {
                    switch (ToRectPivot)
                    {
                        case RectPivot.TopCenter:
                            // Both ends step out by SamePivotDistance in the same direction. For
                            // example, from (0,0) to (10,0) with a distance of 2 bends at (0,2)
                            // and (10,2).
                            pivotMid = new Vector2(fromPoint.x, fromPoint.y + SamePivotDistance);
                            pivotMidb = new Vector2(toPoint.x, toPoint.y + SamePivotDistance);
                            break;
                        case RectPivot.BottomCenter:
                            pivotMid = new Vector2(fromPoint.x, fromPoint.y - SamePivotDistance);
                            pivotMidb = new Vector2(toPoint.x, toPoint.y - SamePivotDistance);
                            break;
                        case RectPivot.CenterRight:
                            pivotMid = new Vector2(fromPoint.x + SamePivotDistance, fromPoint.y);
                            // The vertical run sits at fromPoint.x plus the distance, so both
                            // bends share that x.
                            pivotMidb = new Vector2(fromPoint.x + SamePivotDistance, toPoint.y);
                            break;
                        case RectPivot.CenterLeft:
                            pivotMid = new Vector2(fromPoint.x - SamePivotDistance, fromPoint.y);
                            pivotMidb = new Vector2(fromPoint.x - SamePivotDistance, toPoint.y);
                            break;
                        default:
                            pivotMid = new Vector2(fromPoint.x, fromPoint.y + SamePivotDistance);
                            pivotMidb = new Vector2(toPoint.x, toPoint.y + SamePivotDistance);
                            break;
                    }
                }
                UiLineRenderer.Points = new Vector2[4] {fromPoint, pivotMid, pivotMidb, toPoint};
            }
        }
    }
}
