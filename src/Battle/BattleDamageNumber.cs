/*
 * Floats a damage number up from its actor, fades it and then destroys it. Start needs Actor
 * assigned, and places the text at the actor's first Text centre point, or at the sprite bounds
 * centre if there is none.
 */
using Code.Game.Battle.Behaviours;
using Code.Utils;
using DG.Tweening;
using UnityEngine;

namespace Code.Game.Battle
{
    public class BattleDamageNumber : JMMonoBehaviour
    {
        public Actor Actor;

        public float Duration = 2.5f;
        public float OffsetY = 10;

        private void Start()
        {
            transform.parent = Actor.transform;

            var originalPosition = Actor.GetComponent<SpriteRenderer>().sprite.bounds.center;
            var points = Actor.GetComponentsInChildren<ActorCenterPoint>();
            if (points != null)
            {
                foreach (var point in points)
                {
                    if (point.CenterPointType == CenterPointType.Text)
                    {
                        originalPosition = point.transform.localPosition;
                        break;
                    }
                }
            }
            transform.localPosition = new Vector3(originalPosition.x, originalPosition.y, originalPosition.z);
            var textMesh = gameObject.GetComponent<TextMesh>();
            // Rises 20 units over Duration; the fade waits 1 s and lasts Duration minus 1, so with
            // 2.5 s both end together, just before the object is destroyed.
            transform.DOMoveY(transform.position.y + 20, Duration, true).SetEase(Ease.OutQuart).OnComplete(CompleteTween); 
            DOTween.To(()=> textMesh.color, (color)=> textMesh.color = color, new Color(0, 0, 0, 0), Duration-1).SetDelay(1);
        }

        private void CompleteTween()
        {
            Destroy(gameObject);
        }
    }
}
