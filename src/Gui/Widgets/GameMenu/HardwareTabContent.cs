/*
 * Runs the game menu's hardware tab, where expansion slots are bound to the player deck's slots
 * and unequipped hardware is listed in a second list, with a stat panel previewing the effect of
 * each choice. The hardwareTabState field decides which handler reacts: tutorial, slot selection,
 * hardware selection or the RAM warning. Submitting a slot disables every slot, adds a "None"
 * entry and the slot's current hardware to the list, and moves focus there. Submitting hardware
 * compares each software preset's RAM cost with the RAM the swap would leave, then either shows
 * the warning or writes the hardware into the slot and rebuilds both lists. All reads and writes
 * go through the session's player character sheet and its Deck.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Game.Battle.StatusEffects;
using Code.Game.Character;
using Code.Game.Character.Equipment;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Game.Gui.Widgets.Battle;
using Code.Game.Gui.Widgets.Tabs;
using Code.Game.Session;
using Code.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui.Widgets.GameMenu
{
    public class HardwareTabContent : TabContent
    {
        public MenuPlayerPanel MenuPlayerPanel;
        public GameObject AvailableHardwareListContent;
        public UpdatableStat RamStat;
        public GameObject AbilityList;
        public GameObject StatusEffectList;
        public UpdatableStat AttackStat;
        public UpdatableStat AttackPercentStat;
        public UpdatableStat DefenseStat;
        public UpdatableStat DefensePercentStat;
        public UpdatableStat MagicAttackStat;
        public UpdatableStat MagicDefenseStat;
        public UpdatableStat MagicDefensePercentStat;
        public HelpTextContainer HelpTextContainer;
        public RamWarning RamWarning;
        public GuiTutorial GuiTutorial;
        public GameObject AvailableHardwareListItemPrefab;
        public GameObject HardwareAbilityPrefab;

        /// <summary>
        /// Routes UpdateInput, OnCancelPressed, slot selection previews and tab switching; only the
        /// submit, cancel and tutorial handlers change it.
        /// </summary>
        private HardwareTabState hardwareTabState;

        /// <summary>
        /// Slot being edited, set on slot submit; the hardware-list handlers read it, so they rely
        /// on a slot having been submitted first.
        /// </summary>
        private ExpansionSlotSelectable selectedExpansionSlot;
        /// <summary>
        /// Kept so OnSubmitRamWarning can return focus to the list entry that raised the warning.
        /// </summary>
        private AvailableHardwareSelectable selectedAvailableHardwareSelectable;

        /// <summary>
        /// Fixed pool of slot widgets; the first N are bound to the deck's available slots and the
        /// rest are shown as disabled. Index 0 is expected to exist.
        /// </summary>
        public List<ExpansionSlotSelectable> ExpansionSlotSelectables = new List<ExpansionSlotSelectable>();

        public override void OnTabEnable()
        {
            if (GameMenuGuiManager != null)
            {
                GameMenuGuiManager.GameMenuState = GameMenuState.HardwareTab;
            }

            RamWarning.Hide();

            gameObject.SetActive(true);

            MenuPlayerPanel.UpdatePlayerStats(SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet);

            // Equipped hardware is gathered first so those items are left out of the available
            // list; empty slots add null entries here.
            List<BaseHardware> equippedHardware = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Deck.GetAvailableExpansionSlots().Select(expansionSlot => expansionSlot.BaseHardware).ToList();
            initializeExpansionSlots();
            initializeAvailableHardware(equippedHardware);

            GuiTutorial.Init();
            // The preview starts on the first slot because that is where focus lands when no
            // tutorial is shown.
            updateStatsForAddingBaseHardware(ExpansionSlotSelectables[0].ExpansionSlot.BaseHardware);

            int numAvailableHardware = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Deck.AvailableHardware.Count;
            // The tutorial only runs while the character sheet flag is set and there is at least
            // one piece of hardware to equip.
            if (SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.ShowHardwareTutorial && numAvailableHardware > 0)
            {
                GuiTutorial.Show();
                hardwareTabState = HardwareTabState.Tutorial;
            }
            else
            {
                GuiTutorial.Hide();
                StartCoroutine(WaitOneFrameToSelect(ExpansionSlotSelectables[0].Selectable));
            }

            // Help text starts blank; OnSelectExpansionSlotSelectable fills it once a slot gains
            // focus.
            HelpTextContainer.SetAllBlank();
        }

        public override void OnTabDisable()
        {
            gameObject.SetActive(false);
        }

        public override void UpdateInput()
        {
            // Only the list and tutorial states read raw input here; slot and list navigation
            // reach this class through the EventTrigger callbacks.
            switch (hardwareTabState)
            {
                case HardwareTabState.SelectingExpansionSlot:
                    break;
                case HardwareTabState.SelectingAvailableHardware:
                    // The Inventory button moves the deck to its next sort order and re-sorts the
                    // existing entries in place rather than rebuilding them.
                    if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Inventory.WasPressed)
                    {
                        Deck deck = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Deck;

                        deck.SetToNextHardwareOrder();

                        HardwareOrder hardwareOrder = deck.HardwareOrder;
                        List<AvailableHardwareSelectable> availableHardwareSelectables = AvailableHardwareListContent.GetComponentsInChildren<AvailableHardwareSelectable>().ToList();

                        // The "None" entry has no Hardware and is filtered out because the sort
                        // keys read Hardware fields; giving the n sorted entries indices 0..n-1
                        // leaves it after them.
                        OrderListOfHardware(availableHardwareSelectables.Where(h => h.Hardware != null).ToList(), hardwareOrder);

                        SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Confirm, GuiSFXPriority.Low);
                    }
                    break;
                case HardwareTabState.Tutorial:
                    if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Action.WasPressed)
                    {
                        GuiTutorial.ShowNextScreen();
                    }
                    // Checked on every call, so the tutorial closes as soon as the last screen has
                    // been advanced past.
                    if (GuiTutorial.IsComplete)
                    {
                        GuiTutorial.Hide();

                        // Clearing the flag on the character sheet stops OnTabEnable from showing
                        // the tutorial again.
                        SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.ShowHardwareTutorial = false;

                        hardwareTabState = HardwareTabState.SelectingExpansionSlot;
                        StartCoroutine(waitOneFrameToSelectHardwareSlot());
                    }
                    break;
            }
        }

        /// <summary>
        /// yield return null resumes on the next frame, after which the first slot is selected.
        /// </summary>
        private IEnumerator waitOneFrameToSelectHardwareSlot()
        {
            yield return null;

            ExpansionSlotSelectables[0].Selectable.Select();
        }

        public override void OnCancelPressed()
        {
            // Cancel only closes the tab from slot selection; cancels inside the hardware list go
            // through OnCancelAvailableHardware instead.
            switch (hardwareTabState)
            {
                case HardwareTabState.SelectingExpansionSlot:
                    GameMenuGuiManager.HideOptionContent();
                    break;
            }
        }

        public override bool CanSelectNextTab()
        {
            // Tab switching is blocked during the tutorial, the list and the warning, so none of
            // them can be left half finished.
            return hardwareTabState == HardwareTabState.SelectingExpansionSlot;
        }

        public override bool CanSelectPreviousTab()
        {
            return hardwareTabState == HardwareTabState.SelectingExpansionSlot;
        }

        /// <summary>
        /// Resets every slot widget to non-interactable with the Disabled trigger, then re-enables
        /// and binds the first N widgets to the deck's N available slots.
        /// </summary>
        private void initializeExpansionSlots()
        {
            Deck deck = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Deck;

            foreach (ExpansionSlotSelectable expansionSlot in ExpansionSlotSelectables)
            {
                // Pending triggers are cleared so one queued earlier cannot fire after the
                // Disabled trigger set below.
                expansionSlot.Animator.ResetTrigger("Normal");
                expansionSlot.Animator.ResetTrigger("Highlighted");
                expansionSlot.Animator.ResetTrigger("Disabled");

                expansionSlot.Selectable.interactable = false;
                expansionSlot.Animator.SetTrigger("Disabled");
            }

            List<ExpansionSlot> expansionSlots = deck.GetAvailableExpansionSlots();

            // Assumes the deck never reports more slots than there are widgets in
            // ExpansionSlotSelectables, since each index i is used directly.
            for (int i = 0; i < expansionSlots.Count; i++)
            {
                ExpansionSlotSelectables[i].Selectable.interactable = true;
                ExpansionSlotSelectables[i].Selectable.enabled = true;
                ExpansionSlotSelectables[i].ExpansionSlot = expansionSlots[i];
                // -1 marks an empty slot and is replaced by the hardware's Id when the slot holds
                // something.
                ExpansionSlotSelectables[i].HardwareId = -1;

                if (expansionSlots[i].BaseHardware != null)
                {
                    ExpansionSlotSelectables[i].HardwareId = expansionSlots[i].BaseHardware.Id;
                    ExpansionSlotSelectables[i].Text.text = expansionSlots[i].BaseHardware.GetLocalisedName();
                }
                else
                {
                    ExpansionSlotSelectables[i].Text.text = "Empty";
                }
            }

            // Widgets past the deck's slot count only get their label; they stay non-interactable
            // from the first loop.
            for (int i = expansionSlots.Count; i < ExpansionSlotSelectables.Count; i++)
            {
                ExpansionSlotSelectables[i].Text.text = "Disabled";
            }
        }

        /// <summary>
        /// Rebuilds the hardware list from scratch: every existing entry is destroyed and one entry
        /// is created per deck item, in the deck's order, unless it is in hardwareToIgnore.
        /// </summary>
        private void initializeAvailableHardware(List<BaseHardware> hardwareToIgnore)
        {
            Deck deck = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Deck;

            foreach (AvailableHardwareSelectable hardwareSelectable in AvailableHardwareListContent.GetComponentsInChildren<AvailableHardwareSelectable>())
            {
                // Unity's Destroy takes effect at the end of the frame, so old entries still exist
                // as children until then.
                Destroy(hardwareSelectable.gameObject);
            }

            // The deck's ordered list fixes the initial order; OrderListOfHardware re-sorts later
            // when a slot is opened.
            List<BaseHardware> hardware = deck.GetAvailableHardwareOrdered();

            foreach (BaseHardware baseHardware in hardware)
            {
                if (!hardwareToIgnore.Contains(baseHardware))
                {
                    createNewAvailableHardware(baseHardware);
                }
            }
        }

        /// <summary>
        /// Only previews while slots are being picked; in other states the slots are disabled and
        /// this does nothing.
        /// </summary>
        public void OnSelectExpansionSlotSelectable(BaseEventData baseEventData)
        {
            switch (hardwareTabState)
            {
                case HardwareTabState.SelectingExpansionSlot:
                    ExpansionSlotSelectable expansionSlotSelectable = baseEventData.selectedObject.GetComponent<ExpansionSlotSelectable>();

                    updateStatsForAddingBaseHardware(expansionSlotSelectable.ExpansionSlot.BaseHardware);

                    HelpTextContainer.SetText("Edit hardware slot", "Return to main menu");

                    break;
            }
        }

        /// <summary>
        /// Opens the hardware list for the submitted slot; the steps below must run in this order
        /// so that focus lands on an entry that is already interactable and sorted.
        /// </summary>
        public void OnSubmitExpansionSlotSelectable(BaseEventData baseEventData)
        {
            hardwareTabState = HardwareTabState.SelectingAvailableHardware;

            selectedExpansionSlot = baseEventData.selectedObject.GetComponent<ExpansionSlotSelectable>();
            // Every slot is disabled so navigation stays inside the hardware list until a submit
            // or cancel rebuilds the slots.
            foreach (ExpansionSlotSelectable expansionSlot in ExpansionSlotSelectables)
            {
                Selectable selectable = expansionSlot.GetComponent<Selectable>();
                selectable.interactable = false;
                selectable.enabled = false;
            }

            Selectable newAvailableHardwareSelectable = null;
            //If there is already hardware here, add a hardware object containing that hardware at the top of the available hardware list
            if (selectedExpansionSlot.ExpansionSlot.BaseHardware != null)
            {
                // The slot's current hardware is otherwise excluded from the list, so it is added
                // back at index 0 to allow keeping it.
                newAvailableHardwareSelectable = createNewAvailableHardware(selectedExpansionSlot.ExpansionSlot.BaseHardware, 0);
            }

            // The "None" entry is appended last; choosing it empties the slot.
            createNewAvailableHardware(null);

            // New entries are created non-interactable, so all of them are enabled here at once.
            makeAvailableHardwareInteractable();

            //Update order of hardware
            List<AvailableHardwareSelectable> availableHardwareSelectables = AvailableHardwareListContent.GetComponentsInChildren<AvailableHardwareSelectable>().Where(h => h.Hardware != null).ToList();
            // Sorting moves the current hardware from index 0 into its sorted place; the "None"
            // entry stays last.
            OrderListOfHardware(availableHardwareSelectables, SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Deck.HardwareOrder);

            // Focus goes to the current hardware if the slot had any, otherwise to the first entry
            // in the list.
            if (newAvailableHardwareSelectable != null)
            {
                StartCoroutine(WaitOneFrameToSelect(newAvailableHardwareSelectable));
            }
            else
            {
                selectFirstAvailableHardware();
            }
            // A frame later the submitted slot is forced to Normal and every other slot to
            // Disabled, overriding the look they took when disabled above.
            StartCoroutine(waitForFrameToOverrideExpansionSlotAnimation(selectedExpansionSlot));
        }

        public void OnSelectAvailableHardware(BaseEventData baseEventData)
        {
            // Previews the swap: stats as if the slot's hardware were removed and this entry
            // added; the "None" entry previews plain removal.
            AvailableHardwareSelectable availableHardwareSelectable = baseEventData.selectedObject.GetComponent<AvailableHardwareSelectable>();

            updateStatsForSwappingBaseHardware(selectedExpansionSlot.ExpansionSlot.BaseHardware, availableHardwareSelectable.Hardware);

            if (availableHardwareSelectable.Hardware != null)
            {
                HelpTextContainer.SetText("Select hardware", "Cancel selecting hardware", "", "Reorder hardware");
            }
            else
            {
                HelpTextContainer.SetText("Remove current hardware", "Cancel selecting hardware", "", "Reorder hardware");
            }
        }

        public void OnSubmitAvailableHardware(BaseEventData baseEventData)
        {
            Deck deck = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Deck;

            AvailableHardwareSelectable availableHardwareSelectable = baseEventData.selectedObject.GetComponent<AvailableHardwareSelectable>();

            selectedAvailableHardwareSelectable = availableHardwareSelectable;

            // RAM the deck would have after swapping the slot's hardware for the chosen one.
            int remainingRam = deck.RamSizeExcludingAndIncludingHardware(selectedExpansionSlot.ExpansionSlot.BaseHardware, availableHardwareSelectable.Hardware);

            List<int> blockingPresets = new List<int>();
            // Each preset whose current RAM cost exceeds that remainder blocks the swap; for
            // example with 8 left and presets costing 6 and 10, only index 1 is passed to the
            // warning.
            for (int i = 0; i < deck.SoftwarePresets.Count; i++)
            {
                int presetCost = deck.CurrentTotalRamCostForPresetList(deck.SoftwarePresets[i].SoftwareGuids);

                if (remainingRam < presetCost)
                {
                    blockingPresets.Add(i);
                }
            }

            // When anything blocks, the slot is left unchanged and the warning takes focus.
            if (blockingPresets.Count > 0)
            {
                hardwareTabState = HardwareTabState.RamWarning;
                RamWarning.Show(blockingPresets);
                RamWarning.Selectable.Select();
            }
            else
            {
                hardwareTabState = HardwareTabState.SelectingExpansionSlot;

                // The slot stores both the hardware object and its JmGuid; choosing "None" clears
                // both.
                selectedExpansionSlot.ExpansionSlot.BaseHardware = availableHardwareSelectable.Hardware;
                if (availableHardwareSelectable.Hardware != null)
                {
                    selectedExpansionSlot.ExpansionSlot.HardwareId = availableHardwareSelectable.Hardware.JmGuid;
                }
                else
                {
                    selectedExpansionSlot.ExpansionSlot.HardwareId = string.Empty;
                }

                // Both lists are rebuilt from the new equipped set, which also discards the
                // temporary current-hardware and "None" entries.
                List<BaseHardware> equippedHardware = deck.GetAvailableExpansionSlots().Select(expansionSlot => expansionSlot.BaseHardware).ToList();

                initializeAvailableHardware(equippedHardware);
                initializeExpansionSlots();

                // Slot widgets are reused rather than recreated, so the stored widget can take
                // focus again.
                selectedExpansionSlot.Selectable.Select();
            }
        }

        /// <summary>
        /// Leaves the deck unchanged and rebuilds both lists, which removes the temporary entries
        /// and re-enables the slots.
        /// </summary>
        public void OnCancelAvailableHardware(BaseEventData baseEventData)
        {
            hardwareTabState = HardwareTabState.SelectingExpansionSlot;

            Deck deck = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet.Deck;

            List<BaseHardware> equippedHardware = deck.GetAvailableExpansionSlots().Select(expansionSlot => expansionSlot.BaseHardware).ToList();

            initializeAvailableHardware(equippedHardware);
            initializeExpansionSlots();

            selectedExpansionSlot.Selectable.Select();
        }

        /// <summary>
        /// Closes the warning and goes back to the list with focus on the entry that raised it; the
        /// slot is not changed.
        /// </summary>
        public void OnSubmitRamWarning(BaseEventData baseEventData)
        {
            hardwareTabState = HardwareTabState.SelectingAvailableHardware;

            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Confirm, GuiSFXPriority.Low);

            RamWarning.Hide();

            selectedAvailableHardwareSelectable.Selectable.Select();
        }

        /// <summary>
        /// Status icons show the given hardware's effects. Stats are first set from the full deck;
        /// when hardware is given they are set without it and then updated to the full totals. An
        /// empty slot shows only the full-deck values.
        /// </summary>
        private void updateStatsForAddingBaseHardware(BaseHardware baseHardware)
        {
            setDeckStatsExcludingHardware(null);

            disableStatusEffectIcons();
            if (baseHardware != null)
            {
                foreach (StatusEffectType statusEffectType in baseHardware.StatusEffectTypes)
                {
                    setStatusEffectIconState(statusEffectType, true);
                }

                setDeckStatsExcludingHardware(baseHardware);

                updateTotalDeckStats();
            }
        }

        /// <summary>
        /// Icons show the included hardware's effects (none for "None"), and stats end on the
        /// deck's values with hardwareToExclude removed and hardwareToInclude added.
        /// </summary>
        private void updateStatsForSwappingBaseHardware(BaseHardware hardwareToExclude, BaseHardware hardwareToInclude)
        {
            setDeckStatsExcludingHardware(null);

            disableStatusEffectIcons();
            if (hardwareToInclude != null)
            {
                foreach (StatusEffectType statusEffectType in hardwareToInclude.StatusEffectTypes)
                {
                    setStatusEffectIconState(statusEffectType, true);
                }

                setDeckStatsExcludingHardware(null);

                updateDeckStatsExcludingAndIncludingHardware(hardwareToExclude, hardwareToInclude);
            }
            else
            {
                updateDeckStatsExcludingAndIncludingHardware(hardwareToExclude, null);
            }
        }

        private void disableStatusEffectIcons()
        {
            // Without includeInactive, GetComponentsInChildren finds only active icons, which are
            // the only ones that need hiding.
            foreach (StatusEffectIcon statusEffectIcon in StatusEffectList.GetComponentsInChildren<StatusEffectIcon>())
            {
                statusEffectIcon.gameObject.SetActive(false);
            }
        }

        private void setStatusEffectIconState(StatusEffectType statusEffectType, bool isEnabled)
        {
            // includeInactive is true so hidden icons can be found and shown; only the first icon
            // matching the type is changed.
            foreach (StatusEffectIcon statusEffectIcon in StatusEffectList.GetComponentsInChildren<StatusEffectIcon>(true))
            {
                if (statusEffectIcon.StatusEffectType == statusEffectType)
                {
                    statusEffectIcon.gameObject.SetActive(isEnabled);

                    if (isEnabled)
                    {
                        // The animation is set a frame after the icon is reactivated.
                        StartCoroutine(waitOneFrameToSetAnimationOnStatusIcon(statusEffectIcon));
                    }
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

        /// <summary>
        /// Drops an ability row to its Disabled animation and blanks its label.
        /// </summary>
        private void disableHardwareAbility(HardwareAbility hardwareAbility)
        {
            hardwareAbility.Animator.SetTrigger("Disabled");
            hardwareAbility.Text.text = "";
        }

        /// <summary>
        /// Shows the character's base stats without deck bonuses, plus the deck's RamSize(false).
        /// </summary>
        public void UpdatePlayerStats()
        {
            PlayerCharacter playerCharacter = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet;

            RamStat.SetStat(playerCharacter.Deck.RamSize(false));
            AttackStat.SetStat(playerCharacter.GetAttack(0));
            AttackPercentStat.SetStat(playerCharacter.GetAttackPercent(0));
            DefenseStat.SetStat(playerCharacter.GetDefense(0));
            DefensePercentStat.SetStat(playerCharacter.GetDefensePercent(0));
            MagicAttackStat.SetStat(playerCharacter.GetMagicAttack(0));
            MagicDefenseStat.SetStat(playerCharacter.GetMagicDefense(0));
            MagicDefensePercentStat.SetStat(playerCharacter.GetMagicDefensePercent(0));
        }

        /// <summary>
        /// Shows base stats plus the deck bonuses computed without baseHardware; null is passed
        /// straight to the Deck methods. Values go through SetStat.
        /// </summary>
        private void setDeckStatsExcludingHardware(BaseHardware baseHardware)
        {
            PlayerCharacter playerCharacter = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet;

            BonusStats statsExcludingHardware = playerCharacter.Deck.GetBonusStatsExcludingSpecifiedHardware(baseHardware);

            RamStat.SetStat(playerCharacter.Deck.RamSizeExcludingHardware(baseHardware));
            AttackStat.SetStat(playerCharacter.GetAttack(0) + statsExcludingHardware.AttackBonus);
            AttackPercentStat.SetStat(playerCharacter.GetAttackPercent(0) + statsExcludingHardware.AttackPercentBonus);
            DefenseStat.SetStat(playerCharacter.GetDefense(0) + statsExcludingHardware.DefenseBonus);
            DefensePercentStat.SetStat(playerCharacter.GetDefensePercent(0) + statsExcludingHardware.DefenseBonusPercent);
            MagicAttackStat.SetStat(playerCharacter.GetMagicAttack(0) + statsExcludingHardware.MagicAttackBonus);
            MagicDefenseStat.SetStat(playerCharacter.GetMagicDefense(0) + statsExcludingHardware.MagicDefenseBonus);
            MagicDefensePercentStat.SetStat(playerCharacter.GetMagicDefensePercent(0) + statsExcludingHardware.MagicDefenseBonusPercent);
        }

        /// <summary>
        /// Same sum as setDeckStatsExcludingHardware but for a swap, and the values go through
        /// UpdateStat.
        /// </summary>
        private void updateDeckStatsExcludingAndIncludingHardware(BaseHardware hardwareToExclude, BaseHardware hardwareToInclude)
        {
            PlayerCharacter playerCharacter = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet;

            BonusStats statsExcludingHardware = playerCharacter.Deck.GetBonusStatsExcludingAndIncludingSpecifiedHardware(hardwareToExclude, hardwareToInclude);

            RamStat.UpdateStat(playerCharacter.Deck.RamSizeExcludingAndIncludingHardware(hardwareToExclude, hardwareToInclude));
            AttackStat.UpdateStat(playerCharacter.GetAttack(0) + statsExcludingHardware.AttackBonus);
            AttackPercentStat.UpdateStat(playerCharacter.GetAttackPercent(0) + statsExcludingHardware.AttackPercentBonus);
            DefenseStat.UpdateStat(playerCharacter.GetDefense(0) + statsExcludingHardware.DefenseBonus);
            DefensePercentStat.UpdateStat(playerCharacter.GetDefensePercent(0) + statsExcludingHardware.DefenseBonusPercent);
            MagicAttackStat.UpdateStat(playerCharacter.GetMagicAttack(0) + statsExcludingHardware.MagicAttackBonus);
            MagicDefenseStat.UpdateStat(playerCharacter.GetMagicDefense(0) + statsExcludingHardware.MagicDefenseBonus);
            MagicDefensePercentStat.UpdateStat(playerCharacter.GetMagicDefensePercent(0) + statsExcludingHardware.MagicDefenseBonusPercent);
        }

        /// <summary>
        /// Totals with every equipped item counted, using RamSize(true), written through
        /// UpdateStat.
        /// </summary>
        private void updateTotalDeckStats()
        {
            PlayerCharacter playerCharacter = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet;

            RamStat.UpdateStat(playerCharacter.Deck.RamSize(true));
            AttackStat.UpdateStat(playerCharacter.GetAttack(0) + playerCharacter.Deck.GetAttackBonus(0));
            AttackPercentStat.UpdateStat(playerCharacter.GetAttackPercent(0) + playerCharacter.Deck.GetAttackPercentBonus());
            DefenseStat.UpdateStat(playerCharacter.GetDefense(0) + playerCharacter.Deck.GetDefenseBonus());
            DefensePercentStat.UpdateStat(playerCharacter.GetDefensePercent(0) + playerCharacter.Deck.GetDefensePercentBonus());
            MagicAttackStat.UpdateStat(playerCharacter.GetMagicAttack(0) + playerCharacter.Deck.GetMagicAttackBonus());
            MagicDefenseStat.UpdateStat(playerCharacter.GetMagicDefense(0) + playerCharacter.Deck.GetMagicDefenseBonus());
            MagicDefensePercentStat.UpdateStat(playerCharacter.GetMagicDefensePercent(0) + playerCharacter.Deck.GetMagicDefensePercentBonus());
        }

        /// <summary>
        /// Shows only the character's base values and leaves the RAM stat as it is.
        /// </summary>
        private void updateDeckStatsForRemovingHardware(BaseSoftware software)
        {
            PlayerCharacter playerCharacter = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet;

            AttackStat.UpdateStat(playerCharacter.GetAttack(0));
            AttackPercentStat.UpdateStat(playerCharacter.GetAttackPercent(0));
            DefenseStat.UpdateStat(playerCharacter.GetDefense(0));
            DefensePercentStat.UpdateStat(playerCharacter.GetDefensePercent(0));
            MagicAttackStat.UpdateStat(playerCharacter.GetMagicAttack(0));
            MagicDefenseStat.UpdateStat(playerCharacter.GetMagicDefense(0));
            MagicDefensePercentStat.UpdateStat(playerCharacter.GetMagicDefensePercent(0));
        }

        private void makeAvailableHardwareInteractable()
        {
            List<AvailableHardwareSelectable> availableHardwareSelectables = AvailableHardwareListContent.GetComponentsInChildren<AvailableHardwareSelectable>().ToList();
            foreach (AvailableHardwareSelectable availableHardwareSelectable in availableHardwareSelectables)
            {
                availableHardwareSelectable.GetComponent<Selectable>().interactable = true;
            }
        }

        private void makeAvailableHardwareNonInteractable()
        {
            List<AvailableHardwareSelectable> availableHardwareSelectables = AvailableHardwareListContent.GetComponentsInChildren<AvailableHardwareSelectable>().ToList();
            foreach (AvailableHardwareSelectable availableHardwareSelectable in availableHardwareSelectables)
            {
                availableHardwareSelectable.GetComponent<Selectable>().interactable = false;
            }
        }

        /// <summary>
        /// Creates one list entry from the prefab, bound to baseHardware (null makes the "None"
        /// entry), and returns its Selectable so the caller can focus it.
        /// </summary>
        private Selectable createNewAvailableHardware(BaseHardware baseHardware, int siblingIndex = -1)
        {
            //Instantiate
            GameObject availableHardwareSelectableObject = Instantiate(AvailableHardwareListItemPrefab);
            // worldPositionStays false keeps the prefab's local layout values under the list.
            // SetParent places the entry last, so the default -1 leaves it appended.
            availableHardwareSelectableObject.transform.SetParent(AvailableHardwareListContent.transform, false);
            if (siblingIndex > -1)
            {
                availableHardwareSelectableObject.transform.SetSiblingIndex(siblingIndex);
            }

            //Set values
            AvailableHardwareSelectable availableHardwareSelectable = availableHardwareSelectableObject.GetComponent<AvailableHardwareSelectable>();
            // Hardware is what the submit handler writes into the slot and what the sort keys
            // read.
            availableHardwareSelectable.Hardware = baseHardware;

            Text availableHardwareSelectableText = availableHardwareSelectableObject.GetComponentInChildren<Text>();
            availableHardwareSelectableText.text = baseHardware != null ? baseHardware.GetLocalisedName() : "None";

            Selectable availableHardwareSelectableSelectable = availableHardwareSelectableObject.GetComponent<Selectable>();
            // Entries start non-interactable; makeAvailableHardwareInteractable enables them once
            // the list is open.
            availableHardwareSelectableSelectable.interactable = false;

            // Select, submit and cancel on each entry are routed to this class's handlers through
            // the prefab's EventTrigger.
            EventTrigger eventTrigger = availableHardwareSelectableObject.GetComponent<EventTrigger>();
            EventTrigger.Entry selectEntry = new EventTrigger.Entry();
            selectEntry.eventID = EventTriggerType.Select;
            selectEntry.callback.AddListener(OnSelectAvailableHardware);
            EventTrigger.Entry submitEntry = new EventTrigger.Entry();
            submitEntry.eventID = EventTriggerType.Submit;
            submitEntry.callback.AddListener(OnSubmitAvailableHardware);
            EventTrigger.Entry cancelEntry = new EventTrigger.Entry();
            cancelEntry.eventID = EventTriggerType.Cancel;
            cancelEntry.callback.AddListener(OnCancelAvailableHardware);
            eventTrigger.triggers.Add(selectEntry);
            eventTrigger.triggers.Add(submitEntry);
            eventTrigger.triggers.Add(cancelEntry);
            return availableHardwareSelectableSelectable;
        }

        private void selectFirstAvailableHardware()
        {
            // Takes the first Selectable under the list; this fails on an empty list, but the
            // slot-submit path always adds the "None" entry first.
            AvailableHardwareListContent.GetComponentsInChildren<Selectable>()[0].Select();
        }

        private IEnumerator waitForFrameToOverrideExpansionSlotAnimation(ExpansionSlotSelectable selectedExpansionSlotSelectable)
        {
            yield return null;

            foreach (ExpansionSlotSelectable expansionSlot in ExpansionSlotSelectables)
            {
                if (expansionSlot == selectedExpansionSlotSelectable)
                {
                    expansionSlot.Animator.ResetTrigger("Highlighted");
                    expansionSlot.Animator.ResetTrigger("Disabled");
                    expansionSlot.Animator.SetTrigger("Normal");
                }
                else
                {
                    expansionSlot.Animator.ResetTrigger("Highlighted");
                    expansionSlot.Animator.ResetTrigger("Normal");
                    expansionSlot.Animator.SetTrigger("Disabled");
                }
            }
        }

        /// <summary>
        /// Level puts the highest level first, with ties broken by localised name; Alphabetical
        /// sorts by name, with ties broken by higher level. Any other order keeps the list as
        /// given. For A(2), B(5) and C(5), Level gives B, C, A and Alphabetical gives A, B, C.
        /// </summary>
        private void OrderListOfHardware(List<AvailableHardwareSelectable> availableHardwareSelectables, HardwareOrder hardwareOrder)
        {
            switch (hardwareOrder)
            {
                case HardwareOrder.Level:
                    availableHardwareSelectables = availableHardwareSelectables.OrderByDescending(i => i.Hardware.Level).ThenBy(i => i.Hardware.GetLocalisedName()).ToList();
                    break;
                case HardwareOrder.Alphabetical:
                    availableHardwareSelectables = availableHardwareSelectables.OrderBy(i => i.Hardware.GetLocalisedName()).ThenByDescending(i => i.Hardware.Level).ToList();
                    break;
            }

            // Sibling index sets both the on-screen order and the order in which later
            // GetComponentsInChildren calls return the entries.
            for (int i = 0; i < availableHardwareSelectables.Count; i++)
            {
                availableHardwareSelectables[i].gameObject.transform.SetSiblingIndex(i);
            }
        }
    }
}
