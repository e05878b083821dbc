/*
 * Shows a dialog box during a cutscene by raising an event that carries this action, the title and
 * body text and the main-dialog flag. Before raising it, PerformAction resolves localised text,
 * sets the think icon and turns or animates the speaking actor. PerformAction never sets Complete.
 * SetPostDialogAnimation returns the actor to an idle or post-dialog animation and hides the think
 * icon.
 */
using Code.Events.EventTypes.Cutscene;
using Code.Game.Character.Equipment.Software;
using Code.Game.Entities;
using Code.Game.ScriptableObjects.Localisation;
using Code.Game.Session;
using Code.Utils;
using DG.Tweening;
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.Dialog {
    public class Dialog : BaseCutsceneAction {
        public string TitleText = string.Empty;
        public string BodyText = string.Empty;
        public string LocalisedTitleTextId = string.Empty;
        public string LocalisedBodyTextId = string.Empty;
        public bool IsMainDialog;
        public bool ShowDialogPortrait;
        public string DialogPortraitAnimationTrigger;
        public bool ShowPortraitStatic;
        public BasicActor Actor;
        public bool FollowActor;
        public bool IsPlayerThinking;
        public string TalkTrigger;
        public string PostDialogTrigger;
        public Transform TargetTransform;
        public bool HasVerticalAnimations;
        public Cutscene.CutsceneActions.Actor.SetAnimationFromFacingType SetAnimationFromFacingType =
            Cutscene.CutsceneActions.Actor.SetAnimationFromFacingType.Talk;

        public override void PerformAction() {
            string titleText = TitleText;
            string bodyText = BodyText;

            // A non-empty localisation id overrides the plain text for that field.
            if (LocalisedTitleTextId != string.Empty) {
                titleText = SingletonMonoBehaviour<LocalisationManager>.Instance.GetStringForTypeAndId(StringType.Title, LocalisedTitleTextId);
            }

            if (LocalisedBodyTextId != string.Empty) {
                bodyText = SingletonMonoBehaviour<LocalisationManager>.Instance.GetStringForTypeAndId(StringType.Body, LocalisedBodyTextId);
            }

            // Hiding first means the icon stays up only when this dialog sets IsPlayerThinking.
            SingletonMonoBehaviour<Gui.WorldGuiManager>.Instance.HideThinkIcon();
            if (IsPlayerThinking) SingletonMonoBehaviour<Gui.WorldGuiManager>.Instance.ShowThinkIcon();

            if (Actor != null) {
                if (FollowActor) {
                    SingletonMonoBehaviour<WorldController>.Instance.CameraFollow.Follow(Actor.gameObject, false, 1,
                        Ease.InOutQuad);
                }

                // A target transform takes priority, turning the actor towards it with the chosen
                // facing type. TalkTrigger is used only when there is no target.
                if (TargetTransform != null) {
                    Cutscene.CutsceneActions.Actor.ActorSetAnimationFromFacingDirection.SetAnimationFromFacingDirection(Actor, TargetTransform, SetAnimationFromFacingType, HasVerticalAnimations);
                }
                else if(TalkTrigger != string.Empty) {
                    Actor.SetAnimation(TalkTrigger);
                }
            }

            // Player name templates are replaced after localisation, so localised strings can
            // contain them too.
            Raise(new CutsceneShowDialogEvent(this,
                SingletonMonoBehaviour<LocalisationManager>.Instance.ReplacePlayerNameTemplates(titleText),
                SingletonMonoBehaviour<LocalisationManager>.Instance.ReplacePlayerNameTemplates(bodyText),
                IsMainDialog
            ));
        }

        public void SetPostDialogAnimation() {
            if (Actor != null) {
                // Mirrors PerformAction: with a target the actor faces it using the Idle type,
                // otherwise PostDialogTrigger is fired if set.
                if (TargetTransform != null) {
                    Cutscene.CutsceneActions.Actor.ActorSetAnimationFromFacingDirection.SetAnimationFromFacingDirection(Actor,
                        TargetTransform,
                        Cutscene.CutsceneActions.Actor.SetAnimationFromFacingType.Idle,
                        HasVerticalAnimations);
                }
                else if (PostDialogTrigger != string.Empty) {
                    Actor.SetAnimation(PostDialogTrigger);
                }
            }

            SingletonMonoBehaviour<Gui.WorldGuiManager>.Instance.HideThinkIcon();
        }
        
        /// <summary>
        /// Left empty, so cancelling changes neither the dialog nor the actor.
        /// </summary>
        public override void CancelAction() {
        }
    }
}
