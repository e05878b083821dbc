/*
 * On start, tweens the line's anchored y linearly to DistanceToTravel over Duration, snapping to
 * whole pixels. The tween loops forever, and each loop restarts from the original position.
 */
using UnityEngine;
using DG.Tweening;

namespace Code.Game.Battle.Behaviours
{
    public class BattleGridHorizontalLine : MonoBehaviour
    {
        public float DistanceToTravel = 1;
        public float Duration = 1;

        public void Start()
        {
            GetComponent<RectTransform>().DOAnchorPosY(DistanceToTravel, Duration, true).SetEase(Ease.Linear).SetLoops(-1);
        }
    }
}
