/*
 * The row of status effect icons of one battle actor. Each child StatusEffectIcon is switched on
 * while its effect is on the actor (Haste and Slow exclude each other). Show and Hide switch the
 * whole row (the Icons object) while this object itself stays active; the player's row stays shown
 * through the battle. An enemy's row follows the actor's StatusEffects centre point; the player's row
 * is placed once by BattleGuiManager.
 */
using Code.Game.Battle;
using Code.Game.Battle.Behaviours;
using Code.Game.Battle.StatusEffects;
using Code.Game.Gui.Behaviours;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Gui.Widgets.Battle
{
    public class StatusEffectIcons : JMMonoBehaviour
    {
        public Actor Actor;
        public GameObject Icons;

        public void LateUpdate()
        {
            if (Actor != null && !Actor.IsPlayer)
            {
                FollowActorCenterPoint.PlaceAtActor((RectTransform)transform, Actor, CenterPointType.StatusEffects);
            }
        }

        public void Show()
        {
            Icons.SetActive(true);
        }

        public void Hide()
        {
            Icons.SetActive(Actor != null && Actor.IsPlayer);
        }

        public void SetStatusEffectIconState(StatusEffectType statusEffectType, bool isEnabled)
        {
            foreach (var statusEffectIcon in GetComponentsInChildren<StatusEffectIcon>(true))
            {
                if (statusEffectIcon.StatusEffectType == statusEffectType)
                {
                    statusEffectIcon.gameObject.SetActive(isEnabled);
                    if (isEnabled)
                    {
                        statusEffectIcon.ResetTriggers();
                        statusEffectIcon.SetAnimation(GuiAnimation.Normal);
                    }
                }
            }
        }

        public void EnableHaste()
        {
            SetStatusEffectIconState(StatusEffectType.Underclock, false);
            SetStatusEffectIconState(StatusEffectType.Overclock, true);
        }

        public void EnableSlow()
        {
            SetStatusEffectIconState(StatusEffectType.Overclock, false);
            SetStatusEffectIconState(StatusEffectType.Underclock, true);
        }
    }
}
