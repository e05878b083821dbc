/*
 * Shows a dialog when a cutscene gives the player hardware, and holds that cutscene action until
 * the player confirms. ShowDialog fills in the name, stat widgets and status effect icons,
 * activates the dialog and runs the Show animation. After that, Update waits for the Action input,
 * and WaitForHide plays Hide, marks the action complete and deactivates the dialog. dialogState
 * moves from NotShowing to ShowAnimation, WaitingForConfirm, HideAnimation and back to NotShowing,
 * which blocks overlapping shows and confirm presses during animations.
 */
using Code.Utils;
using System;
using System.Collections;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Gui.Widgets.Battle;
using Code.Game.Gui.Widgets.GameMenu;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets
{
    public class ReceiveHardwareDialog : JMMonoBehaviour
    {
        public EventSystem EventSystem;
        public Text NameText;

        public NewHardwareUpdatableStat RamStat;

        public GameObject AbilityList;

        public GameObject StatusEffectList;

        public NewHardwareUpdatableStat AttackStat;
        public NewHardwareUpdatableStat AttackPercentStat;
        public NewHardwareUpdatableStat DefenseStat;
        public NewHardwareUpdatableStat DefensePercentStat;
        public NewHardwareUpdatableStat MagicAttackStat;
        public NewHardwareUpdatableStat MagicDefenseStat;
        public NewHardwareUpdatableStat MagicDefensePercentStat;
        
        private DialogState dialogState = DialogState.NotShowing;
        private Cutscene.CutsceneActions.Item.ItemGiveHardware itemGiveHardwareAction;

        public void ShowDialog(Cutscene.BaseCutsceneAction cutsceneAction)
        {
            // A call while the dialog is in any other state is ignored, and that call's action is
            // not marked complete here.
            if (dialogState != DialogState.NotShowing)
            {
                return;
            }

            // This is a direct cast, so any other action type throws InvalidCastException.
            itemGiveHardwareAction = (Cutscene.CutsceneActions.Item.ItemGiveHardware) cutsceneAction;

            dialogState = DialogState.ShowAnimation;
            NameText.text = itemGiveHardwareAction.Hardware.GetLocalisedName();
            setHardwareStats(itemGiveHardwareAction.Hardware);
            // All icons are hidden first so none remain from earlier hardware; then each of this
            // hardware's effect types is switched on.
            disableStatusEffectIcons();
            foreach (Game.Battle.StatusEffects.StatusEffectType statusEffectType in itemGiveHardwareAction.Hardware.StatusEffectTypes)
            {
                setStatusEffectIconState(statusEffectType, true);
            }

            gameObject.SetActive(true);
            // Clears the UI selection while the dialog is shown.
            EventSystem.SetSelectedGameObject(null, null);
            
            StartCoroutine(WaitForShow());
        }

        public IEnumerator WaitForShow()
        {
            SetAnimation("Show");
            yield return StartCoroutine(WaitForAnimation("Show"));
            // Only from this point does Update accept the confirm press.
            dialogState = DialogState.WaitingForConfirm;
        }

        public IEnumerator WaitForHide()
        {
            // The state is set before the animation starts, so further presses in the following
            // frames start no second hide.
            dialogState = DialogState.HideAnimation;
            SetAnimation("Hide");
            yield return StartCoroutine(WaitForAnimation("Hide"));
            
            // The action is marked complete only after Hide has played, just before the dialog is
            // deactivated.
            itemGiveHardwareAction.Complete = true;

            HideDialog();
        }

        public void HideDialog()
        {
            dialogState = DialogState.NotShowing;
            gameObject.SetActive(false);
            EventSystem.SetSelectedGameObject(null, null);
        }

        private void setHardwareStats(BaseHardware baseHardware)
        {
            Character.BonusStats bonusStats = baseHardware.BonusStats;

            // Clear all stats
            RamStat.SetStat(0);
            AttackStat.SetStat(0);
            AttackPercentStat.SetStat(0);
            DefenseStat.SetStat(0);
            DefensePercentStat.SetStat(0);
            MagicAttackStat.SetStat(0);
            MagicDefenseStat.SetStat(0);
            MagicDefensePercentStat.SetStat(0);

            // Update the current setup stats
            RamStat.UpdateStat(baseHardware.Ram.Size);
            // UpdateStat runs after the zero reset above, so 0 is each widget's baseline. RAM
            // shows Ram.Size rather than a bonus.
            AttackStat.UpdateStat(bonusStats.AttackBonus);
            AttackPercentStat.UpdateStat(bonusStats.AttackPercentBonus);
            DefenseStat.UpdateStat(bonusStats.DefenseBonus);
            DefensePercentStat.UpdateStat(bonusStats.DefenseBonusPercent);
            MagicAttackStat.UpdateStat(bonusStats.MagicAttackBonus);
            MagicDefenseStat.UpdateStat(bonusStats.MagicDefenseBonus);
            MagicDefensePercentStat.UpdateStat(bonusStats.MagicDefenseBonusPercent);
        }

        private void disableStatusEffectIcons()
        {
            // The true argument includes icons on inactive objects, which after this loop means
            // every icon.
            foreach (StatusEffectIcon statusEffectIcon in StatusEffectList.GetComponentsInChildren<StatusEffectIcon>(true))
            {
                statusEffectIcon.gameObject.SetActive(false);
            }
        }

        private void setStatusEffectIconState(Game.Battle.StatusEffects.StatusEffectType statusEffectType, bool isEnabled)
        {
            foreach (StatusEffectIcon statusEffectIcon in StatusEffectList.GetComponentsInChildren<StatusEffectIcon>(true))
            {
                // Only the first icon with a matching type is handled; any later duplicate stays
                // hidden.
                if (statusEffectIcon.StatusEffectType == statusEffectType)
                {
                    statusEffectIcon.gameObject.SetActive(isEnabled);

                    if (!isEnabled)
                    {
                        // When disabling, the loop stops after the first match without starting
                        // the animation.
                        break;
                    }

                    // The icon was only just activated, so this coroutine sets its animation one
                    // frame later.
                    StartCoroutine(waitOneFrameToSetAnimationOnStatusIcon(statusEffectIcon));
                    return;
                }
            }
        }

        private IEnumerator waitOneFrameToSetAnimationOnStatusIcon(StatusEffectIcon statusEffectIcon)
        {
            yield return null;

            statusEffectIcon.ResetTriggers();
            statusEffectIcon.SetAnimation("Normal");
        }

        public void Update()
        {
            // Presses are read only in WaitingForConfirm, so input during the Show or Hide
            // animation is ignored.
            if ( dialogState == DialogState.WaitingForConfirm && InputController.Instance.PlayerActions.Action.WasPressed )
            {
                AudioController.Instance.PlayGuiSfx(GuiSFX.Confirm, GuiSFXPriority.Low);
                StartCoroutine(WaitForHide());
            }
        }
    }
}
