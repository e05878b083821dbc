/*
 * On Awake, snaps this UI element's anchored position to even values. It uses its own
 * RectTransform if none is assigned.
 */
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    public class PixelPerfecter : MonoBehaviour
    {
        public RectTransform RectTransform;

        private void Awake()
        {
            if (RectTransform == null)
            {
                RectTransform = GetComponent<RectTransform>();
            }

            var tempAnchoredPosition = RectTransform.anchoredPosition;
            // % keeps the sign, so values move toward zero. For example, 7.5 becomes 6 because 7.5
            // % 2 is 1.5, and -3 becomes -2.
            tempAnchoredPosition = new Vector2(tempAnchoredPosition.x - (tempAnchoredPosition.x % 2), tempAnchoredPosition.y - (tempAnchoredPosition.y % 2));
            RectTransform.anchoredPosition = tempAnchoredPosition;
        }
    }
}
