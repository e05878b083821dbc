/*
 * Shows a popup describing a software item handed over by a cutscene action, and marks that action
 * complete once the player confirms. ShowDialog fills the texts and icon, activates the object and
 * starts the Show animation. A DialogState field then moves from NotShowing to ShowAnimation to
 * WaitingForConfirm, and Update polls the Action button only in WaitingForConfirm. A press plays a
 * confirm sound and runs the Hide animation; after it the action's Complete flag is set, and
 * HideDialog resets the state and deactivates the object.
 */
using System.Collections;
using Code.Game.Cutscene;
using Code.Game.Cutscene.CutsceneActions.Item;
using Code.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets
{
    public class ReceiveSoftwareDialog : JMMonoBehaviour
    {
        public EventSystem EventSystem;

        public Text NameText;
        public Text TypeText;
        public Image TypeIcon;
        public Text DescriptionText;

        private DialogState dialogState = DialogState.NotShowing;
        private ItemGiveSoftware itemGiveSoftwareAction;

        public void ShowDialog(BaseCutsceneAction cutsceneAction)
        {
            // Calls made while a dialog is animating or waiting are ignored, so a second
            // give-software action cannot overwrite the one in progress.
            if (dialogState != DialogState.NotShowing)
            {
                return;
            }

            // The cast throws InvalidCastException if the action is not an ItemGiveSoftware.
            itemGiveSoftwareAction = (ItemGiveSoftware)cutsceneAction;
            dialogState = DialogState.ShowAnimation;

            ResetDialog();
            gameObject.SetActive(true);
            NameText.text = itemGiveSoftwareAction.Software.GetLocalisedName();
            DescriptionText.text = itemGiveSoftwareAction.Software.GetLocalisedDescription();
            TypeIcon.sprite = itemGiveSoftwareAction.Software.GuiIconListItem;
            TypeText.text = string.Format("{0}", itemGiveSoftwareAction.Software.SoftwareType.ToString());

            // Clears the UI selection so no control stays focused while the dialog is up.
            EventSystem.SetSelectedGameObject(null);

            StartCoroutine(WaitForShow());
        }

        public IEnumerator WaitForShow()
        {
            SetAnimation("Show");
            yield return StartCoroutine(WaitForAnimation("Show"));

            // Update starts accepting the confirm press only after the Show animation has
            // finished.
            dialogState = DialogState.WaitingForConfirm;
        }

        public IEnumerator WaitForHide()
        {
            dialogState = DialogState.HideAnimation;
            SetAnimation("Hide");
            yield return StartCoroutine(WaitForAnimation("Hide"));

            // Complete is set only after the Hide animation, so the action is not reported
            // finished until the dialog has animated out.
            itemGiveSoftwareAction.Complete = true;
            HideDialog();
        }


        public void HideDialog()
        {
            dialogState = DialogState.NotShowing;
            gameObject.SetActive(false);
            EventSystem.SetSelectedGameObject(null);
            ResetDialog();
        }

        public void ResetDialog()
        {
            NameText.text = string.Empty;
            DescriptionText.text = string.Empty;
            TypeText.text = string.Empty;
            TypeIcon.sprite = null;
        }

        public void Update()
        {
            // Presses during the show or hide animations are ignored because the state is not
            // WaitingForConfirm. WaitForHide switches the state before its first yield, which
            // stops a held or repeated press from starting a second hide.
            if (dialogState == DialogState.WaitingForConfirm && SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Action.WasPressed)
            {
                SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Confirm, GuiSFXPriority.Low);
                StartCoroutine(WaitForHide());
            }
        }
    }
}
