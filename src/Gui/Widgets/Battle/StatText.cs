/*
 * A floating battle number ("123", "Miss", "Att+"): placed in the stat text container at the
 * actor's Text centre point, coloured by what it reports (damage, health or data regeneration),
 * larger for a critical hit, then it rises and fades out over its duration and removes itself.
 */
using Code.Game.Battle;
using Code.Game.Battle.Behaviours;
using Code.Game.Gui.Behaviours;
using Code.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.Battle
{
    public class StatText : JMMonoBehaviour
    {
        public Text Text;
        public float RiseDistance = 20f;
        public float CritScale = 1.5f;

        public void Initialise(GameObject container, Actor actor, ActionStatType actionStatType, string statValue, bool isCrit, float duration)
        {
            var rectTransform = (RectTransform)transform;
            rectTransform.SetParent(container.transform, false);
            rectTransform.localScale = isCrit ? Vector3.one * CritScale : Vector3.one;
            FollowActorCenterPoint.PlaceAtActor(rectTransform, actor, CenterPointType.Text);

            var globalValues = GameController.Instance.GlobalValues;
            switch (actionStatType)
            {
                case ActionStatType.Damage:
                    Text.color = globalValues.DamageTextColour;
                    break;
                case ActionStatType.Regeneration:
                    Text.color = globalValues.RegenerationTextColour;
                    break;
                case ActionStatType.DataRegeneration:
                    Text.color = globalValues.DataRegenerationTextColour;
                    break;
            }

            Text.text = statValue;

            rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y + RiseDistance, duration)
                .SetEase(Ease.OutQuart)
                .OnComplete(() => Destroy(gameObject));
            Text.DOFade(0f, duration / 2f).SetDelay(duration / 2f);
        }
    }
}
