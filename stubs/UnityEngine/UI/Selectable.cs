// Stand-in for UnityEngine.UI's selectables: Selectable with its navigation (explicit targets, else the
// next or previous selectable among its parent's children, else the nearest one that way on screen) and its
// animator triggers, Button (submit calls onClick), Slider (a value kept between its bounds, shown by its
// fill) and Scrollbar.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }

        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    /// <summary>The animator triggers of a selectable's states.</summary>
    [Serializable]
    public class AnimationTriggers
    {
        public string normalTrigger { get; set; } = "Normal";
        public string highlightedTrigger { get; set; } = "Highlighted";
    }

    public class Selectable : MonoBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        private Navigation navigationValue = Navigation.defaultNavigation;
        private bool interactableValue = true;
        private AnimationTriggers animationTriggersValue = new AnimationTriggers();

        internal override bool UsesRectTransform => true;

        public AnimationTriggers animationTriggers
        {
            get => animationTriggersValue;
            set => animationTriggersValue = value;
        }

        public Animator animator => GetComponent<Animator>();

        public Navigation navigation
        {
            get => navigationValue;
            set => navigationValue = value;
        }

        /// <summary>Made not interactable while selected, it loses the selection.</summary>
        public bool interactable
        {
            get => interactableValue;
            set
            {
                if (interactableValue == value) return;
                interactableValue = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }

        /// <summary>
        /// Unity's IsInteractable is also false when an enclosing CanvasGroup blocks interaction;
        /// this stub returns only its own flag.
        /// </summary>
        public virtual bool IsInteractable() => interactableValue;

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        public virtual Selectable FindSelectableOnLeft() => FindSelectable(Navigation.Mode.Horizontal, -1, navigationValue.selectOnLeft, Vector3.left);

        public virtual Selectable FindSelectableOnRight() => FindSelectable(Navigation.Mode.Horizontal, 1, navigationValue.selectOnRight, Vector3.right);

        public virtual Selectable FindSelectableOnUp() => FindSelectable(Navigation.Mode.Vertical, -1, navigationValue.selectOnUp, Vector3.up);

        public virtual Selectable FindSelectableOnDown() => FindSelectable(Navigation.Mode.Vertical, 1, navigationValue.selectOnDown, Vector3.down);

        // Explicit navigation gives its target as set; otherwise, on an axis the mode allows, the nearest
        // sibling in that direction that is an active, interactable, navigable selectable, and with no such
        // sibling the nearest such selectable on screen that lies in that direction from this one.
        private Selectable FindSelectable(Navigation.Mode axis, int step, Selectable explicitTarget, Vector3 direction)
        {
            var mode = navigationValue.mode;
            if (mode == Navigation.Mode.Explicit) return explicitTarget;
            var parent = transform.parent;
            if ((mode & axis) == 0 || parent == null) return null;
            // Unity picks by screen position alone, scoring candidates by direction over distance;
            // this stub first walks the parent's children in order, and only then takes the
            // nearest selectable in that direction.
            for (int i = transform.GetSiblingIndex() + step; i >= 0 && i < parent.childCount; i += step)
            {
                var s = parent.GetChild(i).GetComponent<Selectable>();
                if (Navigable(s)) return s;
            }
            Selectable nearest = null;
            float best = float.MaxValue;
            foreach (var s in FindObjectsOfType<Selectable>())
            {
                var offset = s.transform.position - transform.position;
                if (s == this || !Navigable(s) || Vector3.Dot(offset, transform.rotation * direction) <= 0 || offset.sqrMagnitude >= best) continue;
                (nearest, best) = (s, offset.sqrMagnitude);
            }
            return nearest;
        }

        private static bool Navigable(Selectable s) =>
            s != null && s.isActiveAndEnabled && s.IsInteractable() && s.navigationValue.mode != Navigation.Mode.None;

        /// <summary>Moves the selection to the selectable found in that direction, if it is active.</summary>
        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable target = eventData.moveDir switch
            {
                MoveDirection.Left => FindSelectableOnLeft(),
                MoveDirection.Right => FindSelectableOnRight(),
                MoveDirection.Up => FindSelectableOnUp(),
                MoveDirection.Down => FindSelectableOnDown(),
                _ => null
            };
            if (target != null && target.isActiveAndEnabled) eventData.selectedObject = target.gameObject;
        }

        /// <summary>
        /// Empty here; in Unity, selecting and deselecting move the selectable into its selected or
        /// normal visual state.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData) { }

        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent onClickValue = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => onClickValue;
            set => onClickValue = value;
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            onClickValue.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        private float minValueField;
        private float maxValueField = 1f;
        private float valueField;

        public RectTransform fillRect { get; set; }

        public Direction direction { get; set; }

        public float minValue
        {
            get => minValueField;
            set { minValueField = value; Set(valueField); }
        }

        public float maxValue
        {
            get => maxValueField;
            set { maxValueField = value; Set(valueField); }
        }

        public virtual float value
        {
            get => valueField;
            set => Set(value);
        }

        public float normalizedValue => Mathf.Approximately(minValueField, maxValueField) ? 0f : Mathf.InverseLerp(minValueField, maxValueField, valueField);

        private void Set(float input)
        {
            valueField = Mathf.Clamp(input, minValueField, maxValueField);
            UpdateVisuals();
        }

        // The fill covers its container up to the value: a filled image by its fill amount, else by anchors.
        private void UpdateVisuals()
        {
            if (fillRect == null || fillRect.parent == null) return;
            var fillImage = fillRect.GetComponent<Image>();
            Vector2 anchorMin = Vector2.zero, anchorMax = Vector2.one;
            if (fillImage != null && fillImage.type == Image.Type.Filled)
            {
                fillImage.fillAmount = normalizedValue;
            }
            else
            {
                bool vertical = direction == Direction.BottomToTop || direction == Direction.TopToBottom;
                bool reverse = direction == Direction.RightToLeft || direction == Direction.TopToBottom;
                float v = normalizedValue;
                if (vertical && reverse) anchorMin.y = 1 - v;
                else if (vertical) anchorMax.y = v;
                else if (reverse) anchorMin.x = 1 - v;
                else anchorMax.x = v;
            }
            fillRect.anchorMin = anchorMin;
            fillRect.anchorMax = anchorMax;
        }
    }

    public class Scrollbar : Selectable { }
}
