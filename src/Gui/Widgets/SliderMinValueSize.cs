/*
 * Drives a Slider's fill rect anchors itself so that the fill never shrinks below the size of its
 * sprite's nine-slice borders. On enable, UpdateCachedReferences finds the Slider, its fill rect,
 * the fill Image and the fill's parent. Relayout runs in Awake, Start and every Update, in edit
 * mode too. It registers the fill anchors with a DrivenRectTransformTracker and writes them from
 * the slider's normalized value. Disabling clears the tracker, which releases the driven anchors.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Slider))]
    public class SliderMinValueSize : MonoBehaviour
    {
        public Slider Slider;
        private Image fillImage;
        private Transform fillTransform;
        private RectTransform fillContainerRect;

        private enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Axis axis
        {
            // Selects index 0 or 1, which Relayout uses to pick the x or y component of the anchor
            // vectors.
            get { return Slider.direction == Slider.Direction.LeftToRight || Slider.direction == Slider.Direction.RightToLeft ? Axis.Horizontal : Axis.Vertical; }
        }

        private bool reverseValue
        {
            // Right-to-left and top-to-bottom fills grow from the max edge, so Relayout sizes them
            // through anchorMin.
            get { return Slider.direction == Slider.Direction.RightToLeft || Slider.direction == Slider.Direction.TopToBottom; }
        }

        // Tracker to keep track of which RectTransforms are driven.
        private DrivenRectTransformTracker tracker;

        #region Update methods

        protected void OnEnable()
        {
            UpdateCachedReferences();
        }

        private void Awake()
        {
            Relayout();
        }

        private void Start()
        {
            Relayout();
        }

        protected void OnDisable()
        {
            tracker.Clear();
        }
        [Sirenix.OdinInspector.Button]
        private void UpdateCachedReferences()
        {
            Slider = GetComponent<Slider>();
            if (Slider.fillRect)
            {
                fillTransform = Slider.fillRect.transform;
                fillImage = Slider.fillRect.GetComponent<Image>();
                if (fillTransform.parent != null)
                    fillContainerRect = fillTransform.parent.GetComponent<RectTransform>();
            }
            else
            {
                fillContainerRect = null;
                fillImage = null;
            }
        }

        public void Update()
        {
            Relayout();
        }

        [Sirenix.OdinInspector.Button]
        public void Relayout()
        {
            // Clearing and re-adding on each call keeps exactly one registration for the fill
            // anchors.
            tracker.Clear();
            if (fillContainerRect != null)
            {
                tracker.Add(this, Slider.fillRect, DrivenTransformProperties.AnchorMinX | DrivenTransformProperties.AnchorMinY | DrivenTransformProperties.AnchorMaxX | DrivenTransformProperties.AnchorMaxY);
                Vector2 anchorMin = Vector2.zero;
                Vector2 anchorMax = Vector2.one;

                var containerSize = axis == Axis.Horizontal ? fillContainerRect.rect.width : fillContainerRect.rect.height;

                // Sprite border is (left, bottom, right, top), so x + z is the horizontal border
                // total and y + w the vertical one.
                Vector4 border = fillImage != null && fillImage.sprite != null ? fillImage.sprite.border : Vector4.zero;
                float borderSize = (axis == Axis.Horizontal)
                    ? border.x + border.z
                    : border.w + border.y;

                var fraction = Slider.normalizedValue;
                // Example: 24 units of border in a 200-unit container give a floor of 0.12, so a
                // normalized value of 0.05 is drawn as 0.12 while 0.5 stays 0.5.
                float fillAmount = System.Math.Max((borderSize / containerSize), fraction);
                if (fillImage != null && fillImage.type == Image.Type.Filled)
                {
                    // Filled images show the raw fraction through fillAmount and keep the anchors
                    // fully stretched, so the minimum size does not apply to them.
                    fillImage.fillAmount = (fraction);
                }
                else if (reverseValue)
                {
                    // Example: a fillAmount of 0.3 on a right-to-left slider gives anchorMin.x of
                    // 0.7, filling the rightmost 30 percent.
                    anchorMin[(int)axis] = 1 - fillAmount;
                }
                else
                {
                    anchorMax[(int)axis] = fillAmount;
                }

                Slider.fillRect.anchorMin = anchorMin;
                Slider.fillRect.anchorMax = anchorMax;
            }
        }
        #endregion
    }

}
