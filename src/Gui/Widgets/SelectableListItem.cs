/*
 * Scrolls the enclosing ScrollRect so that a list entry receiving UI selection stays in view.
 * OnSelect counts the siblings under the item's parent and estimates how many items fit in the
 * grandparent's height. From those it picks a vertical normalized position: the top (1) until the
 * selected index passes a trigger row, proportional steps after that, and a bottom offset for the
 * last rows. The value is stored in a field and re-applied in LateUpdate every frame until
 * OnDeselect sets the 999 sentinel. SetPosition instead applies the inspector value SetPos
 * directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets
{
    public class SelectableListItem : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        private ScrollRect scrollRect;
        /// <summary>
        /// A value of 998 or more means no pending position; 999 is the idle sentinel that
        /// LateUpdate checks.
        /// </summary>
        private float setPositionTo = 999f;

        /// <summary>
        /// Rows from the bottom of the visible area at which scrolling begins; ignored when
        /// UseHalfWayPosition is set.
        /// </summary>
        public int StartScrollingNumberOfItemsFromBottom = 3;

        public bool UseHalfWayPosition;
        public float SetPos;

        public void Awake()
        {
            getScrollRect();
        }




        public void OnSelect(BaseEventData eventData)
        {
            getScrollRect();


            var rectTransform = GetComponent<RectTransform>();

            int numberOfElements = transform.parent.transform.childCount;
            int indexOfCurrentElement = transform.GetSiblingIndex();

            // The viewport height is read from the parent's parent, so the item must sit in a
            // content object directly inside the viewport.
            var cutParent = transform.parent.parent.GetComponent<RectTransform>();

            float viewPointHeight = cutParent.rect.height;
            float elementHeight = rectTransform.rect.height;

            // Example: a 300-unit viewport with 80-unit items gives 3 whole items in view and a
            // fraction of 0.75.
            int numberOfItemsInView = Mathf.FloorToInt(viewPointHeight / elementHeight);
            float fractionOfItemInView = viewPointHeight / elementHeight % 1;

            float setPositionTo = scrollRect.verticalNormalizedPosition;

            if (scrollRect != null)
            {

                // numberOfElements - (numberOfElements - numberOfItemsInView) reduces to
                // numberOfItemsInView, so the trigger is the items in view minus the bottom
                // margin; with 3 in view and a margin of 3 it is 0.
                int triggerSetPositionCounter = numberOfElements - (numberOfElements - numberOfItemsInView) - StartScrollingNumberOfItemsFromBottom;

                if (UseHalfWayPosition)
                {
                    triggerSetPositionCounter = numberOfElements - (numberOfElements - numberOfItemsInView) - Mathf.FloorToInt(numberOfItemsInView / 2f);
                }

                // The last element, and any index past numberOfElements - trigger - 1, uses the
                // bottom branch.
                if (indexOfCurrentElement == (numberOfElements - 1) || indexOfCurrentElement > numberOfElements - (triggerSetPositionCounter + 1))
                {
                    // One index step is 1 divided by the length of list that does not fit;
                    // bottomOffset then subtracts the steps for every row beyond the whole visible
                    // ones.
                    var topNormalizedPosition = 1f / (numberOfElements - (numberOfItemsInView + fractionOfItemInView));
                    var bottomOffset = 1f - topNormalizedPosition * (numberOfElements - numberOfItemsInView);
                    setPositionTo = 0f + bottomOffset;
                }
                else if (indexOfCurrentElement > triggerSetPositionCounter)
                {
                    var bothNormalizedPosition = 1f / (numberOfElements - (numberOfItemsInView + fractionOfItemInView));

                    // Example: 10 items, 3.75 in view and a trigger of 0 give a step of 1 / 6.25 =
                    // 0.16, so index 4 scrolls to 1 - 0.16 * 4 = 0.36.
                    setPositionTo = 1 - bothNormalizedPosition * (indexOfCurrentElement - triggerSetPositionCounter);
                }
                else
                {
                    // Selections at or above the trigger row keep the list scrolled to the top.
                    setPositionTo = 1f;
                }

                this.setPositionTo = setPositionTo; //Used to SetPos on LateUpdate, or it will not update correctly

                scrollRect.verticalNormalizedPosition = setPositionTo;
             }
            
        }

        public void OnDeselect(BaseEventData eventData)
        {
            setPositionTo = 999f;
        }

        //Need to set position last to avoid stuff
        private void LateUpdate()
        {
            // Below 998 means OnSelect stored a position that OnDeselect has not cleared; it is
            // written again after each frame's updates.
            if (this.setPositionTo < 998)
            {
                getScrollRect();
                scrollRect.verticalNormalizedPosition = setPositionTo;
            }
        }

        public void SetPosToMe()
        {
            // Reuses OnSelect's calculation with an empty event, since OnSelect never reads
            // eventData.
            OnSelect(new BaseEventData(null)); //Recal position
        }

        public void GetPos()
        {
        }


        public void SetPosition()
        {
            getScrollRect();
            scrollRect.verticalNormalizedPosition = SetPos;
        }

        private void getScrollRect()
        {
            if (scrollRect == null)
            {
                // Cached lazily; GetComponentInParent searches this object and then its ancestors.
                scrollRect = transform.GetComponentInParent<ScrollRect>();
            }
        }

    }
}
