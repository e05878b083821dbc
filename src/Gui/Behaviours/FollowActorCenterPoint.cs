/*
 * Keeps a battle UI element (the selection cursor of an actor) on one of the actor's centre
 * points. The battle canvas uses the same units as the battle world, so a point's world x/y is
 * used as the anchored position from the canvas' bottom-left corner, as BattleGuiManager does for
 * the player's status icons. An actor without a marker of that type uses its own position.
 */
using Code.Game.Battle;
using Code.Game.Battle.Behaviours;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Gui.Behaviours
{
    public class FollowActorCenterPoint : JMMonoBehaviour
    {
        public Actor Actor;
        public CenterPointType CenterPointType = CenterPointType.SelectionIcon;

        public void LateUpdate()
        {
            UpdatePosition();
        }

        public void UpdatePosition()
        {
            if (Actor != null)
            {
                PlaceAtActor((RectTransform)transform, Actor, CenterPointType);
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
            UpdatePosition();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public static void PlaceAtActor(RectTransform rectTransform, Actor actor, CenterPointType centerPointType)
        {
            var position = actor.transform.position;
            foreach (var centerPoint in actor.GetComponentsInChildren<ActorCenterPoint>())
            {
                if (centerPoint.CenterPointType == centerPointType)
                {
                    position = centerPoint.transform.position;
                    break;
                }
            }

            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.zero;
            rectTransform.anchoredPosition = new Vector2(position.x, position.y);
        }
    }
}
