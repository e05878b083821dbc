/*
 * Drives the player's side of the battle GUI. It shows the command menu, rebuilds the software,
 * item and target buttons at runtime, and wires their EventTrigger submit, select and cancel
 * callbacks. Choices flow into the BattleController singleton, whose SelectedAction is applied to
 * the chosen actors and finally queued as a BattleTurn with those targets. GuiState records which
 * command led into target selection, so the cancel paths know whether to reopen the menu, the
 * software list or the bonus list. Remembered indices for the menu, software and enemy choices
 * survive between these panels, and many steps put off selection by one frame through coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Events.EventTypes.Battle;
using Code.Events.EventTypes.Battle.Cutscene;
using Code.Events.EventTypes.Gui;
using Code.Game.Battle;
using Code.Game.Battle.Actions;
using Code.Game.Battle.Actions.Software;
using Code.Game.Battle.Behaviours;
using Code.Game.Battle.Cutscene.CutsceneActions;
using Code.Game.Character;
using Code.Game.Character.Equipment.Software;
using Code.Game.Character.Items;
using Code.Game.Gui.Behaviours;
using Code.Game.Gui.Widgets;
using Code.Game.Gui.Widgets.Battle;
using Code.Game.Gui.Widgets.GameMenu;
using Code.Utils;
using DG.Tweening;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Code.Game.Gui {
    public class BattleGuiManager : JMMonoBehaviour {
        public Camera MainCamera;
        public EventSystem EventSystem;

        public GameObject MenuPanel;

        public GameObject ButtonPanel;
        public GameObject ButtonScrollPanel;
        public Scrollbar ButtonScrollBar;
        public GameObject ButtonScrollView;
        /// <summary>
        /// Position of the last chosen software button, where -1 means none is remembered.
        /// ShowSoftware treats -1 as the first button, and HideSoftware and confirmSelection clear
        /// it. The software submit callback sets it after calling HideSoftware, so the value
        /// survives that clear.
        /// </summary>
        private int selectedSoftwareButtonIndex = -1;

        public GameObject EnemyPanel;
        public GameObject EnemySelectPanel;
        public GameObject EnemySelectPanelItems;
        public GameObject CancelEnemySelectionProxy;
        public GameObject CancelSoftwareSelectionProxy;
        public Selectable SelectAllEnemiesProxy;

        public GameObject ItemPanel;
        public GameObject ItemScrollPanelContent;

        public Widgets.Dialog Dialog;
        public GameObject UserPanel;
        public GameObject StatusEffectIcons;

        public EquipTabContent EquipTabContent;
        public Text StatusText;
        public TurnOrderPanel TurnOrderPanel;
        public GameObject SelectIconContainer;

        public GameObject StatTextsContainer;

        public ButtonAction AttackButtonAction;
        public ButtonAction BonusMoveButtonAction;
        public ButtonAction ExecuteButtonAction;
        public ButtonAction DefendButtonAction;
        public ButtonAction PatchButtonAction;

        public GameObject ExitMenu;

        public GuiTutorial BattleTutorial;

        public Canvas BackgroundCanvas;
        public RectTransform BackgroundCanvasPosition;
        public Image BackgroundScroll;
        public Image BackgroundImage;
        public GameObject TopGridScroll;

        public GameObject StatusEffectIconsContainer;

        public BattleFlash BattleFlash;

        public Slider TimeSlider;
        public Slider HealthSlider;
        public Slider MagicSlider;
        public Slider BonusMoveSlider;

        /// <summary>
        /// Read by the cancel handlers and by UpdateSelfSelectionInput to decide where input goes
        /// next. It is set by the SetState methods, ShowInstallPanel and OnHideInstall, and the
        /// confirm paths leave it at Executing.
        /// </summary>
        public GuiState GuiState;

        public GameObject Enemies;
        public GameObject SoftwareButtonPrefab;

        public List<GameObject> EnemySelectionPanels = new List<GameObject>();

        public GameObject EnemySelectButtonPrefab;

        public GameObject ItemButtonPrefab;

        public GameObject StatusEffectIconsPrefab;

        public GameObject SelectIconPrefab;

        public GameObject DamageTextPrefab;

        public GameObject StatTextPrefab;

        public int SoftwareItemsToShow = 6;

        [Tooltip("Zero based")]
        public int SoftwareStartScrollingFromIndex = 4;

        public BonusMoveInputManager BonusMoveInputManager;

        /// <summary>
        /// Position of the last focused entry among MenuPanel's active selectables.
        /// SetSelectedMenuButtonIndex writes it and the ShowMenuFrom methods use it to restore
        /// focus; it stays 0 until a menu entry is selected.
        /// </summary>
        private int selectedMenuButtonIndex;
        /// <summary>
        /// Index into the list returned by GetAliveEnemies, so it only names the intended enemy
        /// while that list is unchanged. confirmSelection and SelectFirstEnemy reset it to 0.
        /// </summary>
        private int selectedEnemyIndex;

        /// <summary>
        /// Focus saved by ShowExitMenu and handed back to the EventSystem by HideExitMenu.
        /// </summary>
        private GameObject previouslySelectedGameObjectOnExit;

        /// <summary>
        /// Without a GameController instance the method returns before hiding any panel or
        /// registering any listener, so none of the event handlers below will run in that case.
        /// </summary>
        private void Start() {
            if (SingletonMonoBehaviour<GameController>.Instance == null) {
                return;
            }

            var backgroundCanvasRect = BackgroundCanvas.GetComponent<RectTransform>();
            // The background canvas takes the render size and is shifted left by half its width.
            // For example, a 320 by 180 render size gives a 320 by 180 rect at anchored position
            // (-160, 0).
            var battleSize = SingletonMonoBehaviour<GameController>.Instance.GetRenderSize();
            backgroundCanvasRect.sizeDelta = battleSize;
            backgroundCanvasRect.anchoredPosition = new Vector2(battleSize.x / 2 * -1, 0);
             
            MenuPanel.SetActive(false);
            ButtonPanel.SetActive(false);
            ItemPanel.SetActive(false);

            EquipTabContent.OnTabDisable();

            ExitMenu.SetActive(false);

            BattleFlash.gameObject.SetActive(true);
            Dialog.gameObject.SetActive(false);

            BattleTutorial.Init();

            EnemySelectPanel.SetActive(false);

            // Any StatText already under the container is destroyed, so only texts made by
            // CreateStatText are shown.
            foreach (var statText in StatTextsContainer.GetComponentsInChildren<StatText>()) {
                Destroy(statText.gameObject);
            }

            // These three subscriptions are this class's only event inputs: the install panel
            // closing, cutscene dialog and progress bar updates all arrive through them.
            AddListener<HideSoftwareInstallPanelEvent>(OnHideInstall);
            AddListener<BattleCutsceneShowDialogEvent>(OnShowDialog);
            AddListener<ProgressUpdateEvent>(OnUpdateProgressBar);

            SetInitializingText();
        }

        private void OnShowDialog(BattleCutsceneShowDialogEvent showDialogEvent) {
            Dialog.ShowDialog(showDialogEvent.Dialog.TitleText, showDialogEvent.Dialog.BodyText, showDialogEvent.Dialog);
        }

        public void ShowNonDialogUI() {
            UserPanel.SetActive(true);
            StatusEffectIcons.SetActive(true);
        }

        public void HideNonDialogUI() {
            UserPanel.SetActive(false);
            StatusEffectIcons.SetActive(false);
        }

        public void UpdateInput() {
            Dialog.UpdateInput();
        }
         
        /// <summary>
        /// In Attacking, Magic and BonusMove, the Action button confirms the player as target and
        /// Cancel backs out. In Defending, the player is confirmed on the first call without
        /// waiting for input. In any other state nothing happens.
        /// </summary>
        public void UpdateSelfSelectionInput() {
            if (GuiState == GuiState.Attacking || GuiState == GuiState.Magic || GuiState == GuiState.BonusMove) {
                if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Action.WasPressed) {
                    ConfirmSelfSelection();
                }
                else if (SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Cancel.WasPressed) {
                    CancelSelfSelection();
                }
            } else if (GuiState == GuiState.Defending) {
                ConfirmSelfSelection();
            }
        }

        /// <summary>
        /// A null sprite hides the image and shows the scrolling top grid instead, so exactly one
        /// of the two backdrops is active.
        /// </summary>
        public void InitializeBackdrop(Sprite backdropImage) {
            if (backdropImage != null) {
                BackgroundImage.sprite = backdropImage;
                BackgroundImage.gameObject.SetActive(true);
                TopGridScroll.SetActive(false);
            }
            else {
                BackgroundImage.gameObject.SetActive(false);
                TopGridScroll.SetActive(true);
            }
        }

        /// <summary>
        /// Icon sets tied to the player survive, while sets for enemies or with no actor are
        /// destroyed; a fresh set is then made for each actor in the list. Destroy only takes
        /// effect at the end of the frame, so the old sets still exist while the new ones are
        /// added.
        /// </summary>
        public void InitializeStatusEffectIcons(List<Actor> actors, bool destroyExistingIcons = true) {
            foreach (var statusEffectIcons in StatusEffectIconsContainer.GetComponentsInChildren<StatusEffectIcons>()) {
                if ((statusEffectIcons.Actor != null && statusEffectIcons.Actor.IsPlayer == false) || statusEffectIcons.Actor == null) {
                    Destroy(statusEffectIcons.gameObject);
                }
            }

            foreach (var actor in actors) {
                AddStatusEffectIconsToActor(actor);
            }
        }

        public void AddStatusEffectIconsToActor(Actor actor) {
            // Passing false to SetParent keeps the prefab's local layout rather than its world
            // position.
            var statusEffectIconsGameObject = Instantiate(StatusEffectIconsPrefab);
            statusEffectIconsGameObject.name = actor.name; 
            var statusEffectIconsRect = statusEffectIconsGameObject.GetComponent<RectTransform>();
            statusEffectIconsRect.SetParent(StatusEffectIconsContainer.GetComponent<RectTransform>(), false);
            statusEffectIconsRect.localScale = Vector3.one;

            // Only player icons are pinned to the container's lower-left corner, placed at the
            // actor's transform position and aligned upper centre. Enemy sets keep the prefab's
            // anchors.
            if (actor.IsPlayer) {
                statusEffectIconsRect.anchorMin = Vector2.zero;
                statusEffectIconsRect.anchorMax = Vector2.zero;
                statusEffectIconsRect.anchoredPosition = actor.gameObject.transform.position;
                statusEffectIconsGameObject.GetComponentInChildren<GridLayoutGroup>().childAlignment = TextAnchor.UpperCenter;
            }

            var statusEffectIcons = statusEffectIconsGameObject.GetComponent<StatusEffectIcons>();
            // The link is set both ways, so the actor can reach its icons and the icons know which
            // actor they show.
            statusEffectIcons.Actor = actor;
            actor.StatusEffectIcons = statusEffectIcons;
        }

        /// <summary>
        /// An existing select icon is reused and a new one is only instantiated when missing, so
        /// calling this again for the same actor does not pile up icons. The icon is re-parented,
        /// moved to the actor's centre point and left hidden.
        /// </summary>
        public void InitializeSelectIcon(Actor actor) {
            var selectIconGameObject = actor.SelectIcon == null ? null : actor.SelectIcon.gameObject;

            if (selectIconGameObject == null) {
                selectIconGameObject = Instantiate(SelectIconPrefab);
            }

            var selectIconRect = selectIconGameObject.GetComponent<Transform>();
            selectIconRect.SetParent(SelectIconContainer.GetComponent<RectTransform>(), false);
            selectIconRect.localScale = Vector3.one;

            var selectIcon = selectIconGameObject.GetComponent<FollowActorCenterPoint>();
            selectIcon.Actor = actor;
            selectIcon.UpdatePosition();
            selectIcon.Hide();
            actor.SelectIcon = selectIcon;
        }

        public void InitializeSelectIcons(List<Actor> enemies) {
            foreach (var enemy in enemies) {
                InitializeSelectIcon(enemy);
            }
        }

        /// <summary>
        /// The cast means playerActor must carry a PlayerCharacter sheet. The Attack button gets an
        /// action built from its attack software, and the Defend button one built from its cache
        /// software.
        /// </summary>
        public void InitializeMenuAttack(Actor playerActor) {
            var playerCharacter = (PlayerCharacter) playerActor.CharacterSheet;

            AttackButtonAction.Action = ActionFactory.CreateAction(playerActor, playerCharacter.AttackSoftware);
            DefendButtonAction.Action = ActionFactory.CreateAction(playerActor, playerCharacter.CacheSoftware);
        }

        public void InitializeInstallPanel(Actor player) {
            
        }
        
        /// <summary>
        /// Buttons are made only for BaseAction components on the player whose software is not
        /// hidden, in component order.
        /// </summary>
        public void InitializeButtonPanel(Actor player) {
            ButtonPanel.SetActive(true);
            ButtonScrollPanel.SetActive(true);
            
            var parent = ButtonScrollPanel.GetComponent<Transform>();

            var actionsAvailable = player.GetComponents<BaseAction>().Where(t=> {
                return t.Software.IsHidden == false;
            }).ToArray();
            
            // DestroyImmediate, unlike Destroy, removes the old buttons at once. This lets
            // ShowSoftware and initializeSoftwareNavigation, which query the panel in the same
            // frame, see only the new buttons.
            foreach (var destroyThis in parent.GetComponentsInChildren<ButtonAction>()) {
                DestroyImmediate(destroyThis.gameObject);
            }

            foreach (var action in actionsAvailable) {
                var buttonGameObject = Instantiate(SoftwareButtonPrefab);
                buttonGameObject.transform.SetParent(parent, false);

                var buttonRectTransform = buttonGameObject.GetComponent<RectTransform>();
                buttonRectTransform.localScale = Vector3.one;
                
                var software = action.Software;
                var buttonAction = buttonRectTransform.GetComponentInChildren<ButtonAction>();
                buttonAction.NameText.text = software.GetLocalisedName();
                buttonAction.ManaText.text = software.ManaCost.ToString();
                buttonAction.Action = action;
                buttonAction.Software = software;
                buttonAction.TargetSelf = software.TargetSelf;

                // Software without a list icon keeps the prefab's default sprite.
                if (software.GuiIconListItem != null) { 
                    buttonAction.SoftwareIcon.sprite = software.GuiIconListItem;
                }
                
                var infoText = buttonRectTransform.GetComponentInChildren<InfoText>();
                infoText.Text = software.GetLocalisedDescription();
            }
            // Forces the layout group to recompute its vertical size once all buttons have been
            // added.
            parent.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
        }

        /// <summary>
        /// The player's actions are first rebuilt from the deck's current preset, since
        /// ShowSoftware may have replaced them with another list. Every button state below is
        /// derived from those fresh actions.
        /// </summary>
        public void ShowMenu(Selectable selectable = null) {
            var playerActor = SingletonMonoBehaviour<BattleController>.Instance.PlayerActor;
            var playerCharacter = (PlayerCharacter) playerActor.CharacterSheet;
            SingletonMonoBehaviour<BattleController>.Instance.InitializePlayerSoftware(playerActor, playerCharacter.Deck.GetSoftwareForCurrentPreset());

            // Execute stays usable when at least one visible, non-bonus action costs no more than
            // current Magic. With Magic 5 and costs 3 and 8 it is enabled; with costs 6 and 8 it
            // is not.
            var actionsWithinMana = SingletonMonoBehaviour<BattleController>.Instance.PlayerActor.GetComponents<BaseAction>().Where(action => {
                    return action.Software.IsHidden == false && action.Software.IsBonusAction == false && action.Software.ManaCost <= SingletonMonoBehaviour<BattleController>.Instance.PlayerActor.CharacterSheet.Magic
                        ;
                })
                .ToArray();
            
            if (actionsWithinMana.Length > 0) {
                ExecuteButtonAction.GetComponent<Selectable>().interactable = true;
            }
            else {
                ExecuteButtonAction.GetComponent<Selectable>().interactable = false;
            }
             
            // The bonus button is hidden outright rather than disabled, and it needs both some
            // bonus software and a full bonus move meter.
            if (playerCharacter.BonusSoftware.Count > 0 && SingletonMonoBehaviour<BattleController>.Instance.PlayerActor.CharacterSheet.IsBonusMoveMeterFull()) {
                BonusMoveButtonAction.gameObject.SetActive(true);
            }
            else {
                BonusMoveButtonAction.gameObject.SetActive(false);
            }

            if (playerCharacter.Inventory.GetItemCountsForBattle().Count > 0) {
                PatchButtonAction.GetComponent<Selectable>().interactable = true;
            }
            else {
                PatchButtonAction.GetComponent<Selectable>().interactable = false;
            }

            // Defend is blocked while the player's next turn is already cached.
            if (SingletonMonoBehaviour<BattleController>.Instance.PlayerActor.TurnTimer.NextTurnIsCached == false) {
                DefendButtonAction.GetComponent<Selectable>().interactable = true;
            }
            else {
                DefendButtonAction.GetComponent<Selectable>().interactable = false;
            }

            MenuPanel.GetComponentInChildren<VerticalLayoutGroup>(true).CalculateLayoutInputVertical();
            MenuPanel.SetActive(true);

         
            
            // Focus goes to the given selectable, or to the Attack button by default, one frame
            // later through the coroutine.
            if (selectable == null) {
                StartCoroutine(waitOneFrameToCallSelectOnMenuItem(AttackButtonAction.GetComponent<Selectable>()));
            }
            else {
                StartCoroutine(waitOneFrameToCallSelectOnMenuItem(selectable));   
            }
        }

        /// <summary>
        /// After one frame every animator trigger is reset, so a trigger still queued from an
        /// earlier state cannot override the highlight. The selectable is then selected and forced
        /// into its Highlighted animation.
        /// </summary>
        public IEnumerator waitOneFrameToCallSelectOnMenuItem(Selectable selectable) {
            yield return null;

            foreach( AnimatorControllerParameter p in selectable.animator.parameters )
                selectable.animator.ResetTrigger( p.nameHash );
            
            selectable.Select();
            selectable.animator.SetTrigger("Highlighted");
       
        }
        
        /// <summary>
        /// Software is restored from the deck because ShowSoftware installed whatever list it
        /// showed, possibly the bonus list. The selectables are read after MenuPanel is activated
        /// because GetComponentsInChildren skips inactive objects by default, and their order has
        /// to match the one SetSelectedMenuButtonIndex used.
        /// </summary>
        public void ShowMenuFromSoftware() {
            var playerActor = SingletonMonoBehaviour<BattleController>.Instance.PlayerActor;
            var playerCharacter = (PlayerCharacter) playerActor.CharacterSheet;
            SingletonMonoBehaviour<BattleController>.Instance.InitializePlayerSoftware(playerActor, playerCharacter.Deck.GetSoftwareForCurrentPreset());

            MenuPanel.SetActive(true);
            var selectables = MenuPanel.GetComponentsInChildren<Selectable>();
            EventSystem.SetSelectedGameObject(selectables[selectedMenuButtonIndex].gameObject);
            ShowMenu(selectables[selectedMenuButtonIndex]);
        }
        
        /// <summary>
        /// Restores focus to the remembered menu entry without reloading software here; ShowMenu
        /// reloads it from the deck in any case.
        /// </summary>
        public void ShowMenuFromInstall() {
            MenuPanel.SetActive(true);
            var selectables = MenuPanel.GetComponentsInChildren<Selectable>();
            EventSystem.SetSelectedGameObject(selectables[selectedMenuButtonIndex].gameObject);
            ShowMenu(selectables[selectedMenuButtonIndex]);
        }

        /// <summary>
        /// Used by the item cancel trigger; it does the same as ShowMenuFromInstall.
        /// </summary>
        public void ShowMenuFromItems() {
            MenuPanel.SetActive(true);
            var selectables = MenuPanel.GetComponentsInChildren<Selectable>();
            EventSystem.SetSelectedGameObject(selectables[selectedMenuButtonIndex].gameObject);
            ShowMenu(selectables[selectedMenuButtonIndex]);
        }

        /// <summary>
        /// A dirty close reloads the player's software from the deck's current preset and closes
        /// the install panel, without reopening the menu or changing GuiState. A clean close
        /// returns to Waiting and reopens the menu at the remembered entry.
        /// </summary>
        public void OnHideInstall(HideSoftwareInstallPanelEvent hideEvent) {
            if (hideEvent.IsDirty) {
                var playerActor = SingletonMonoBehaviour<BattleController>.Instance.PlayerActor;
                var playerCharacter = (PlayerCharacter) playerActor.CharacterSheet;
                SingletonMonoBehaviour<BattleController>.Instance.InitializePlayerSoftware(playerActor, playerCharacter.Deck.GetSoftwareForCurrentPreset());
                HideInstallPanel();
            }
            else {
                GuiState = GuiState.Waiting;
                ShowMenuFromInstall();
            }
        }

        public void HideMenu() {
            MenuPanel.SetActive(false);
        }

        public void ShowSoftware() {
            var playerCharacter = (PlayerCharacter) SingletonMonoBehaviour<BattleController>.Instance.PlayerActor.CharacterSheet;
            ShowSoftware(playerCharacter.Deck.GetSoftwareForCurrentPreset());
        }

        /// <summary>
        /// BonusSoftware is copied into a new list and sorted by localised name. It is then shown
        /// with useMana false, so no bonus button is disabled for its cost and no cost is
        /// displayed.
        /// </summary>
        public void ShowBonusActionSoftware() {
            var playerCharacter = (PlayerCharacter) SingletonMonoBehaviour<BattleController>.Instance.PlayerActor.CharacterSheet;
            var softwareToShow = new List<BaseSoftware>();
            softwareToShow.AddRange(playerCharacter.BonusSoftware);
            softwareToShow = softwareToShow.OrderBy(software => software.GetLocalisedName()).ToList();
            ShowSoftware(softwareToShow, false);
        }

        /// <summary>
        /// The given list becomes the player's set of actions before the buttons are rebuilt from
        /// it, so the panel always mirrors softwareToShow.
        /// </summary>
        public void ShowSoftware(List<BaseSoftware> softwareToShow, bool useMana = true) {
            ButtonScrollPanel.SetActive(true);
            ButtonPanel.SetActive(true);

            var playerActor = SingletonMonoBehaviour<BattleController>.Instance.PlayerActor;
            SingletonMonoBehaviour<BattleController>.Instance.InitializePlayerSoftware(playerActor, softwareToShow);
            InitializeButtonPanel(playerActor);
            
            // -1 means nothing is remembered and maps to the first button.
            var indexLastSelectedSoftware = selectedSoftwareButtonIndex == -1 ? 0 : selectedSoftwareButtonIndex;
            var firstSoftwareIndex = -1;

            var buttonActions = ButtonScrollPanel.GetComponentsInChildren<ButtonAction>();
            var buttons = ButtonScrollPanel.GetComponentsInChildren<Button>();
            
            var index = 0;
            
            // buttonActions and buttons are matched by position. With useMana, buttons costing
            // more than current Magic are disabled, and firstSoftwareIndex keeps the first one
            // that stays usable. For example, Magic 4 with costs 6, 3 and 2 disables button 0 and
            // sets firstSoftwareIndex to 1.
            foreach (var buttonAction in buttonActions) {
                if (useMana && SingletonMonoBehaviour<BattleController>.Instance.PlayerActor.CharacterSheet.Magic < buttonAction.Action.Software.ManaCost) {
                    buttons[index].interactable = false;
                }
                else if (firstSoftwareIndex == -1) {
                    firstSoftwareIndex = index;
                }

                if (useMana == false) {
                    buttonAction.ManaText.text = "";
                }

                ++index;
            }

            // Focus goes to the remembered button if it is usable, otherwise to the first
            // affordable one. When nothing is affordable, CancelSoftwareSelectionProxy gets focus
            // instead. In the example above with nothing remembered, button 0 is disabled and
            // focus lands on button 1.
            if (indexLastSelectedSoftware != -1 && buttons[indexLastSelectedSoftware].interactable) {
                EventSystem.SetSelectedGameObject(buttonActions[indexLastSelectedSoftware].gameObject);
                // The selection is made now, but scrolling waits a frame through the coroutine, so
                // it works from the layout of the freshly rebuilt panel.
                StartCoroutine(waitOneFrameForSoftware(buttonActions[indexLastSelectedSoftware].gameObject));
            } else if (firstSoftwareIndex == -1) {
                EventSystem.SetSelectedGameObject(CancelSoftwareSelectionProxy);
            }
            else {
                EventSystem.SetSelectedGameObject(buttonActions[firstSoftwareIndex].gameObject);
                StartCoroutine(waitOneFrameForSoftware(buttonActions[firstSoftwareIndex].gameObject));
            }

            // Navigation and triggers are built only after interactability is decided, since both
            // skip disabled buttons.
            initializeSoftwareNavigation();
        }

        IEnumerator waitOneFrameForSoftware(GameObject selectedObject) {
            yield return null;
            SoftwareButtonSelect(selectedObject);
        }

        /// <summary>
        /// Scrolls the software list to keep the selected button in view, using its sibling
        /// position among the parent's children.
        /// </summary>
        public void SoftwareButtonSelect(GameObject selectedObject) {
            if (selectedObject == null) {
                return;
            }

            var selectedObjectRect = selectedObject.GetComponent<RectTransform>();
            var totalSoftwareItems = selectedObject.transform.parent.transform.childCount;
            var currentSoftwareItemIndex = selectedObject.transform.GetSiblingIndex();
            
            var scrollRect = ButtonPanel.GetComponent<ScrollRect>();
            var scrollPanelRect = ButtonScrollPanel.GetComponent<RectTransform>();
            
            // bottom
            if (currentSoftwareItemIndex == totalSoftwareItems - 1) {
                scrollRect.verticalNormalizedPosition = 0;
            }
            else if (currentSoftwareItemIndex > 3) {
                // Past the fourth item, the panel is offset by one button height for each step
                // beyond index 3; with 30-unit buttons, index 6 gives an offset of 90. The last
                // item instead sets the ScrollRect's normalized position to 0, and items 0 to 3
                // reset the offset to 0.
                var position = selectedObjectRect.sizeDelta.y * (currentSoftwareItemIndex - 3);
                scrollPanelRect.anchoredPosition = new Vector2(scrollPanelRect.anchoredPosition.x, position);
            }
            else {
                scrollPanelRect.anchoredPosition = new Vector2(scrollPanelRect.anchoredPosition.x, 0);
            }
        }

        /// <summary>
        /// Overload for event callbacks; it takes the newly selected object from the event data.
        /// </summary>
        public void SoftwareButtonSelect(BaseEventData eventData) {
            var selectedObject = eventData.selectedObject;
            SoftwareButtonSelect(selectedObject);
        }

        /// <summary>
        /// Gives the target buttons explicit navigation. Entry i gets the nearest interactable
        /// neighbours of position i among the interactable buttons, with left mirroring up and
        /// right mirroring down. The first and last entries get null in one direction, which in
        /// Explicit mode stops movement there instead of wrapping.
        /// </summary>
        private void initializeEnemyNavigation(Selectable[] selectables) {
            var interactableButtons =
                selectables.Where(selectable => selectable.interactable)
                    .ToArray();

            for (int i = 0; i < interactableButtons.Length; i++) {
                var navigation = selectables[i].navigation;
                navigation.mode = Navigation.Mode.Explicit;

                var upperButton = findPreviousInteractableButton(interactableButtons, i);
                var lowerButton = findNextInteractableButton(interactableButtons, i);

                navigation.selectOnUp = upperButton;
                navigation.selectOnLeft = upperButton;

                navigation.selectOnDown = lowerButton;
                navigation.selectOnRight = lowerButton;

                selectables[i].navigation = navigation;
            }
        }
         
        /// <summary>
        /// Numbers every software button. Usable buttons also get sounds, up and down links that
        /// skip disabled buttons, and submit and cancel triggers; disabled buttons get none of
        /// these.
        /// </summary>
        private void initializeSoftwareNavigation() {
            var selectables = ButtonScrollPanel.GetComponentsInChildren<Selectable>();

            var buttons = ButtonScrollPanel.GetComponentsInChildren<Button>();

            for (var index = 0; index < buttons.Length; index++) {
                var button = buttons[index];

                // button and buttonAction are declared inside the loop body, so each closure below
                // captures its own button.
                var buttonAction = button.GetComponent<ButtonAction>();
                buttonAction.Index = index;

                var selectableListItem = button.GetComponent<SelectableListItem>();
                if (selectableListItem != null) {
                    selectableListItem.UseHalfWayPosition = true;
                }

                if (button.interactable) {
                    button.gameObject.AddComponent<GuiSounds>();

                    var navigation = selectables[index].navigation;
                    navigation.selectOnUp = findPreviousInteractableButton(selectables, index);
                    navigation.selectOnDown = findNextInteractableButton(selectables, index);
                    selectables[index].navigation = navigation;

                    var eventTrigger = button.GetComponent<EventTrigger>();

                    var submitEntry = new EventTrigger.Entry();
                    submitEntry.eventID = EventTriggerType.Submit;
                    // Listeners run in the order they were added. This one hides the list, which
                    // clears the remembered index, then picks the action and stores the clicked
                    // index; only after that does the second listener open the target panel.
                    // Swapping HideSoftware and SetSelectedSoftwareIndex would lose the index.
                    submitEntry.callback.AddListener(eventData => {
                        var clickedButtonAction = button.GetComponent<ButtonAction>();
                        HideSoftware();
                        buttonAction.SelectAction();
                        SetSelectedSoftwareIndex(clickedButtonAction.Index);
                    });

                    // Self-targeting software opens the target panel with the player as the first
                    // entry; other software lists only living enemies.
                    if (buttonAction.TargetSelf) {
                        submitEntry.callback.AddListener(eventData => { ShowEnemyPanel(true); });
                    }
                    else {
                        submitEntry.callback.AddListener(eventData => { ShowEnemyPanel(); });
                    }

                    var cancelEntry = new EventTrigger.Entry();
                    cancelEntry.eventID = EventTriggerType.Cancel;
                    // Cancel closes the list and reopens the command menu, which reloads software
                    // from the deck.
                    cancelEntry.callback.AddListener(eventData => {
                        HideSoftware();
                        ShowMenuFromSoftware();
                    });

                    eventTrigger.triggers.Add(submitEntry);
                    eventTrigger.triggers.Add(cancelEntry);
                }
            }
        }

        #region Items
        /// <summary>
        /// Lists the inventory items counted for battle.
        /// </summary>
        public void ShowItemsMenu() {
            var playerCharacter = (PlayerCharacter) SingletonMonoBehaviour<BattleController>.Instance.PlayerActor.CharacterSheet;
            var itemsInventory = playerCharacter.Inventory.GetItemCountsForBattle();
            ShowItems(itemsInventory);
        }

        /// <summary>
        /// Each opening first removes UseItemAction components left on the player and the previous
        /// item rows, so the only action left is the one this menu's submit creates. Rows are
        /// removed with Destroy, which waits until the end of the frame, which is why the first row
        /// is selected a frame later.
        /// </summary>
        public void ShowItems(List<ItemQuantity> itemQuantities) {
            ItemPanel.SetActive(true);

            foreach (var useItemAction in SingletonMonoBehaviour<BattleController>.Instance.PlayerActor.GetComponents<UseItemAction>()) {
                Destroy(useItemAction);
            }
            
            var itemSelectables = ItemScrollPanelContent.GetComponentsInChildren<ItemSelectable>();
            for (var index = 0; index < itemSelectables.Count(); index++) {
                Destroy(itemSelectables[index].gameObject);
            }

            foreach (var itemQuantity in itemQuantities) {
                var baseItem = itemQuantity.Item;
                var itemButtonGameObject = Instantiate(ItemButtonPrefab);
                itemButtonGameObject.transform.SetParent(ItemScrollPanelContent.transform, false);
                itemButtonGameObject.transform.localScale = Vector3.one;

                // The row's own GuiSounds component is removed; the triggers below play the sounds
                // instead.
                Destroy(itemButtonGameObject.GetComponent<GuiSounds>());
                
                var itemSelectable = itemButtonGameObject.GetComponent<ItemSelectable>();
                itemSelectable.Item = itemQuantity.Item;
                itemSelectable.Name.text = itemQuantity.Item.Name;
                itemSelectable.Quantity.text = itemQuantity.Quantity.ToString();
                
                var softwareSelectableIcons = itemButtonGameObject.GetComponent<SoftwareSelectableIcons>();
                if (itemQuantity.Item.GuiIconListItem != null) { 
                    softwareSelectableIcons.SoftwareIcon.sprite = itemQuantity.Item.GuiIconListItem;
                }
                
                var eventTrigger = itemButtonGameObject.GetComponent<EventTrigger>();
                
                var selectItemEntry = new EventTrigger.Entry();
                selectItemEntry.eventID = EventTriggerType.Submit;
                // Only items usable in battle create a UseItemAction on the player, make it the
                // selected action and queue it against the player at once. Any other item plays
                // the error sound and leaves the menu open.
                selectItemEntry.callback.AddListener(eventData =>    {
                    if (baseItem.CanUseInBattle) {
                        var useItemAction = SingletonMonoBehaviour<BattleController>.Instance.PlayerActor.gameObject.AddComponent<UseItemAction>();
                        useItemAction.Item = itemQuantity.Item;
                        useItemAction.Actor = SingletonMonoBehaviour<BattleController>.Instance.PlayerActor;
                        SingletonMonoBehaviour<BattleController>.Instance.SelectedAction = useItemAction;
                        HideItems();
                        confirmItemSelection();
                        SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Confirm);
                    }
                    else {
                        SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Error);
                    }
                });
                
                eventTrigger.triggers.Add(selectItemEntry);
                
                var selectEntry = new EventTrigger.Entry();
                selectEntry.eventID = EventTriggerType.Select;
                selectEntry.callback.AddListener(eventData => {
                    SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Select);
                });
                eventTrigger.triggers.Add(selectEntry);
                
                
                var cancelItemEntry = new EventTrigger.Entry();
                cancelItemEntry.eventID = EventTriggerType.Cancel;
                cancelItemEntry.callback.AddListener(eventData => {
                    HideItems();
                    ShowMenuFromItems();
                    SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Cancel);
                });
                eventTrigger.triggers.Add(cancelItemEntry);
            }
            StartCoroutine(waitOneFrameToSelectFirstItem());
        }

        /// <summary>
        /// Runs a frame later, after the rows destroyed in ShowItems are gone, so the first
        /// Selectable found is a new row.
        /// </summary>
        IEnumerator waitOneFrameToSelectFirstItem() {
            yield return null;
            ItemScrollPanelContent.GetComponentInChildren<Selectable>().Select();
        }

        public void HideItems() {
            ItemPanel.SetActive(false);
        }
        #endregion

        /// <summary>
        /// Walks backwards from buttonIndex - 1 to 0 and returns the first interactable entry. It
        /// returns null for index 0 or when none is found. With [on, off, on] and index 2, it skips
        /// entry 1 and returns entry 0.
        /// </summary>
        private Selectable findPreviousInteractableButton(Selectable[] selectables, int buttonIndex) {
            if (buttonIndex > 0) {
                for (int i = buttonIndex; i > 0; --i) {
                    if (selectables[i - 1].interactable) {
                        return selectables[i - 1];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Mirror of the previous search, walking forward to the end. With [on, off, on] and index
        /// 0 it returns entry 2, and the last index always gives null.
        /// </summary>
        private Selectable findNextInteractableButton(Selectable[] selectables, int buttonIndex) {
            if (buttonIndex < selectables.Length - 1) {
                for (int i = buttonIndex; i < selectables.Length - 1; ++i) {
                    if (selectables[i + 1].interactable) {
                        return selectables[i + 1];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Closing the list forgets the remembered software index.
        /// </summary>
        public void HideSoftware() {
            ButtonPanel.SetActive(false);
            selectedSoftwareButtonIndex = -1;
        }

        public void ShowEnemyPanel() {
            ShowEnemyPanel(false);
        }

        /// <summary>
        /// SelectedAction must already be set, since its selection type decides how the panel
        /// behaves. Old target buttons are destroyed immediately so the new buttons start at
        /// sibling index 0, because the select callbacks turn sibling index into enemy index.
        /// </summary>
        public void ShowEnemyPanel(bool includePlayer) {
            var selectionType = SingletonMonoBehaviour<BattleController>.Instance.SelectedAction.Software.SelectionType;
            
            var selectables = EnemySelectPanelItems.GetComponentsInChildren<Selectable>(true);
            foreach (var selectable in selectables) {
                DestroyImmediate(selectable.gameObject);
            }

            // When the player is included it goes first, so every enemy button sits one sibling
            // later. For example, the second enemy's button then has sibling index 2 and maps to
            // enemy index 1.
            var targetableActors = new List<Actor>();
            
            if (includePlayer) {
                targetableActors.Add(SingletonMonoBehaviour<BattleController>.Instance.PlayerActor);
            }
            targetableActors.AddRange(SingletonMonoBehaviour<BattleController>.Instance.GetAliveEnemies());

            foreach (var actor in targetableActors) {
                var enemySelectButton = Instantiate(EnemySelectButtonPrefab);
                enemySelectButton.GetComponentInChildren<Text>().text = actor.CharacterSheet.Name;
                enemySelectButton.transform.SetParent(EnemySelectPanelItems.transform, false);
                enemySelectButton.transform.localScale = Vector3.one;
                
                enemySelectButton.AddComponent<GuiSounds>();
                var trigger = enemySelectButton.GetComponent<EventTrigger>();
                
                // For multi-target software, every button is disabled and Select(true) is called
                // on every listed actor, so there is no per-target choice.
                if (selectionType == SelectionType.Multiple) {
                    var selectable = enemySelectButton.GetComponent<Selectable>();
                    selectable.interactable = false;
                    selectable.enabled = false;
                    actor.Select(true);
                } else if (actor.CharacterSheet.IsPlayer) {
                    var selectEntry = new EventTrigger.Entry();
                    selectEntry.eventID = EventTriggerType.Select;
                    // Selecting the player's button deselects the enemies and selects the player.
                    // Starting self-selection and aiming the action at the player wait one frame.
                    selectEntry.callback.AddListener(eventData => {      
                        DeselectEnemies();
                        SelectSelf();
                        StartCoroutine(waitOneFrameForShowingSelfSelect());
                    });
                    trigger.triggers.Add(selectEntry);
                    
                    var selectSelfEntry = new EventTrigger.Entry();
                    selectSelfEntry.eventID = EventTriggerType.Submit;
                    selectSelfEntry.callback.AddListener(eventData => {      
                        ConfirmSelfSelection();
                    });
                    trigger.triggers.Add(selectSelfEntry);
                
                    var cancelEntry = new EventTrigger.Entry();
                    cancelEntry.eventID = EventTriggerType.Cancel;
                    cancelEntry.callback.AddListener(eventData => {
                        CancelActorSelection();
                    });
                    trigger.triggers.Add(cancelEntry);
                }
                else {
                    var selectEntry = new EventTrigger.Entry();
                    selectEntry.eventID = EventTriggerType.Select;
                    // Selecting an enemy button aims the action at that enemy through
                    // SelectEnemyAtIndex, subtracting one when the player's button sits first, and
                    // deselects the player.
                    selectEntry.callback.AddListener(eventData => {
                        var selectedObject = eventData.selectedObject;
                        var selectedTransform = selectedObject.transform;
                        if (includePlayer) {
                            SelectEnemyAtIndex(selectedTransform.GetSiblingIndex() - 1);    
                        }
                        else {
                            SelectEnemyAtIndex(selectedTransform.GetSiblingIndex());
                        }
                        DeselectSelf();
                    });
                    trigger.triggers.Add(selectEntry);


                    var selectEnemyEntry = new EventTrigger.Entry();
                    selectEnemyEntry.eventID = EventTriggerType.Submit;
                    selectEnemyEntry.callback.AddListener(eventData => {
                        ConfirmEnemySelection();
                    });
                    trigger.triggers.Add(selectEnemyEntry);
                    
                    var cancelEntry = new EventTrigger.Entry();
                    cancelEntry.eventID = EventTriggerType.Cancel;
                    cancelEntry.callback.AddListener(eventData => {
                        CancelActorSelection();
                    });
                    trigger.triggers.Add(cancelEntry);
                }
            }

            // The panel is shown and the battle controller is told that selection has started
            // before any button gets focus.
            EnemySelectPanel.SetActive(true);
            SingletonMonoBehaviour<BattleController>.Instance.StartSelectEnemy();

            // With multiple targets, focus goes to SelectAllEnemiesProxy because the buttons are
            // disabled, and a frame later every button's animator is forced to Highlighted. With a
            // single target, navigation is built and the first button focused a frame later.
            if (selectionType == SelectionType.Multiple) {
                SelectAllEnemiesProxy.Select();
                StartCoroutine(waitOneFrameToFakeSelectAllEnemySelectables());
            }
            else {
                StartCoroutine(waitOneFrameForEnemySelectPanelSelect());
            }
        }

        /// <summary>
        /// Entry 0 is the player when included, otherwise the first living enemy. Selecting it
        /// fires its Select trigger, which aims the action at that actor.
        /// </summary>
        public IEnumerator waitOneFrameForEnemySelectPanelSelect() {
            yield return null;
            var selectables = EnemySelectPanelItems.GetComponentsInChildren<Selectable>(true);
            initializeEnemyNavigation(selectables);
            selectables[0].Select();
        }

        public IEnumerator waitOneFrameToFakeSelectAllEnemySelectables() {
            yield return null;
            var allAnimators = EnemySelectPanelItems.GetComponentsInChildren<Animator>();
            foreach (var animator in allAnimators) {
                animator.SetTrigger("Highlighted");
            }
        }
        
        /// <summary>
        /// Bypasses the target buttons by focusing the cancel proxy and starting self-selection
        /// directly.
        /// </summary>
        public void ImmediatePlayerSelect() {
            EventSystem.SetSelectedGameObject(CancelEnemySelectionProxy);
            SingletonMonoBehaviour<BattleController>.Instance.StartSelectSelf();
        }

        /// <summary>
        /// Matches the selected object by instance ID against MenuPanel's active selectables; if
        /// none matches, the previous index is kept.
        /// </summary>
        public void SetSelectedMenuButtonIndex(BaseEventData data) {
            var selectables = MenuPanel.GetComponentsInChildren<Selectable>();

            for (int i = 0; i < selectables.Length; i++) {
                if (selectables[i].gameObject.GetInstanceID() == data.selectedObject.GetInstanceID()) {
                    selectedMenuButtonIndex = i;
                }
            }
        }

        public void SetSelectedSoftwareIndex(int buttonIndex) {
            selectedSoftwareButtonIndex = buttonIndex;
        }

        public void HideEnemyPanel() {
            EnemyPanel.SetActive(false);
        }

        /// <summary>
        /// Hides the command menu, switches to Installing and enables the equip tab that serves as
        /// the install panel.
        /// </summary>
        public void ShowInstallPanel() {
            MenuPanel.SetActive(false);

            GuiState = GuiState.Installing;
            EquipTabContent.OnTabEnable();
        }

        public void HideInstallPanel() {
            EquipTabContent.OnTabDisable();
        }

        public void SetStateWaiting() {
            GuiState = GuiState.Waiting;
        }

        public void SetStateAttacking() {
            GuiState = GuiState.Attacking;
        }

        public void SetStateMagic() {
            GuiState = GuiState.Magic;
        }
        
        public void SetStateBonusMove() {
            GuiState = GuiState.BonusMove;
        }
        
        public void SetStateInstall() {
            GuiState = GuiState.Installing;
        }

        public void SetStateSelectItem() {
            GuiState = GuiState.SelectItem;
        }

        public void SetStateDefend() {
            GuiState = GuiState.Defending;
        }

        public void SetInitializingText() {
            Raise(new TextTickerChangeEvent("Initializing"));
        }

        public void SetWaitText() {
            Raise(new TextTickerChangeEvent("Wait..."));
        }

		/// <summary>
		/// Health animates to its new value over one second through DOTween, snapping to whole
		/// numbers, while its label shows the target value at once. Magic jumps to its value and
		/// updates its label. Timer and BonusMove only move their sliders.
		/// </summary>
		public void OnUpdateProgressBar(ProgressUpdateEvent updateEvent) {
            switch (updateEvent.BarType) {
                case ProgressBarType.Timer:
                    TimeSlider.maxValue = updateEvent.MaxValue;
                    TimeSlider.value = updateEvent.CurrentValue;
                    var timeText = TimeSlider.gameObject.GetComponentInChildren<Text>();
                    break;
                case ProgressBarType.Health:
                    HealthSlider.maxValue = updateEvent.MaxValue;
                    HealthSlider.DOValue(updateEvent.CurrentValue, 1, true);
                    var healthText = HealthSlider.gameObject.GetComponentInChildren<Text>();
                    healthText.text = updateEvent.CurrentValue.ToString();
                    break;
                case ProgressBarType.Magic:
                    MagicSlider.maxValue = updateEvent.MaxValue;
                    MagicSlider.value = updateEvent.CurrentValue;
                    var magicText = MagicSlider.gameObject.GetComponentInChildren<Text>();
                    magicText.text = updateEvent.CurrentValue.ToString();
                    break;
                case ProgressBarType.BonusMove:
                    BonusMoveSlider.maxValue = updateEvent.MaxValue;
                    BonusMoveSlider.value = updateEvent.CurrentValue;
                    break;
            }
        }

        public void DeselectEnemies() {
            var enemies = SingletonMonoBehaviour<BattleController>.Instance.GetAliveEnemies();
            foreach (var enemy in enemies) {
                enemy.Deselect();
            }
        }

        public void DeselectSelf() {
            var playerActor = SingletonMonoBehaviour<BattleController>.Instance.PlayerActor;
            playerActor.Deselect();
        }

        /// <summary>
        /// Starts at enemy 0, selects it and names it in the ticker.
        /// </summary>
        public void SelectFirstEnemy() {
            selectedEnemyIndex = 0;
            var enemies = SingletonMonoBehaviour<BattleController>.Instance.GetAliveEnemies();
            enemies[selectedEnemyIndex].Select();
            UpdateInfoPanel(enemies[selectedEnemyIndex]);
        }
        
        /// <summary>
        /// Steps forward and clamps at the last enemy rather than wrapping. With 3 enemies, index 2
        /// becomes 3 and is clamped back to 2.
        /// </summary>
        public void SelectNextEnemy() {
            var enemies = SingletonMonoBehaviour<BattleController>.Instance.GetAliveEnemies();
            selectedEnemyIndex++;
            selectedEnemyIndex = selectedEnemyIndex >= enemies.Count ? enemies.Count - 1 : selectedEnemyIndex;
            DeselectEnemies();
            enemies[selectedEnemyIndex].Select();
            UpdateInfoPanel(enemies[selectedEnemyIndex]);
        }

        /// <summary>
        /// Steps back and clamps at 0.
        /// </summary>
        public void SelectPreviousEnemy() {
            var enemies = SingletonMonoBehaviour<BattleController>.Instance.GetAliveEnemies();
            selectedEnemyIndex--;
            selectedEnemyIndex = selectedEnemyIndex <= 0 ? 0 : selectedEnemyIndex;
            DeselectEnemies();
            enemies[selectedEnemyIndex].Select();
            UpdateInfoPanel(enemies[selectedEnemyIndex]);
        }

        /// <summary>
        /// The action is first cancelled against the enemy under the old index, which is why that
        /// call comes before the index is overwritten. The new index is clamped only from below, at
        /// 0. The action is then applied to the new enemy, and the turn order refresh and the
        /// enemy's selection follow in later frames.
        /// </summary>
        public void SelectEnemyAtIndex(int index) {
            var enemies = SingletonMonoBehaviour<BattleController>.Instance.GetAliveEnemies();
            SingletonMonoBehaviour<BattleController>.Instance.SelectedAction.CancelActionAgainstActor(enemies[selectedEnemyIndex]);
            selectedEnemyIndex = index;
            selectedEnemyIndex = selectedEnemyIndex <= 0 ? 0 : selectedEnemyIndex;
            DeselectEnemies();
            UpdateInfoPanel(enemies[selectedEnemyIndex]);
            SingletonMonoBehaviour<BattleController>.Instance.SelectedAction.SelectActionAgainstActor(enemies[selectedEnemyIndex]);
            StartCoroutine(WaitOneFrameToUpdateTurnOrder(enemies[selectedEnemyIndex]));
        }
        
        public void SelectSelf() {
            var playerActor = SingletonMonoBehaviour<BattleController>.Instance.PlayerActor;
            playerActor.Select();
        }

        /// <summary>
        /// Shows the actor's name in the text ticker.
        /// </summary>
        private void UpdateInfoPanel(Actor actor) {
            Raise(new TextTickerChangeEvent($"Select: {actor.CharacterSheet.Name}"));
        }

        /// <summary>
        /// Targets only the enemy under selectedEnemyIndex.
        /// </summary>
        public void ConfirmEnemySelection() {
            EnemySelectPanel.SetActive(false);
            var enemies = SingletonMonoBehaviour<BattleController>.Instance.GetAliveEnemies();
            var targetActors = new List<Actor>();
            targetActors.Add(enemies[selectedEnemyIndex]);
            confirmSelection(targetActors);
        }

        /// <summary>
        /// Targets every living enemy and clears focus.
        /// </summary>
        public void ConfirmMultipleEnemySelection() {
            EnemySelectPanel.SetActive(false);
            var targetActors = SingletonMonoBehaviour<BattleController>.Instance.GetAliveEnemies();
            EventSystem.SetSelectedGameObject(null);
            confirmSelection(targetActors);
        }
        
        /// <summary>
        /// Targets only the player.
        /// </summary>
        public void ConfirmSelfSelection() {
            EnemySelectPanel.SetActive(false);
            var targetActors = new List<Actor>();
            var playerActor = SingletonMonoBehaviour<BattleController>.Instance.PlayerActor;
            targetActors.Add(playerActor);
            confirmSelection(targetActors);
        }

        /// <summary>
        /// Shared end of target selection. It announces the software in the ticker, queues a
        /// BattleTurn for the player with the targets and the selected action, and records the
        /// software as used. It then resets both remembered indices, deselects everyone and
        /// switches to Executing. Callers close EnemySelectPanel themselves; this method hides
        /// EnemyPanel.
        /// </summary>
        private void confirmSelection(List<Actor> targetActors) {
            Raise(new TextTickerChangeEvent($"Executing: {SingletonMonoBehaviour<BattleController>.Instance.SelectedAction.Software.GetLocalisedName()}"));
            
            var playerActor = SingletonMonoBehaviour<BattleController>.Instance.PlayerActor;
            SingletonMonoBehaviour<BattleController>.Instance.QueueBattleTurn(new BattleTurn(playerActor, targetActors, SingletonMonoBehaviour<BattleController>.Instance.SelectedAction));
            SingletonMonoBehaviour<BattleController>.Instance.UsedSoftware.Add(SingletonMonoBehaviour<BattleController>.Instance.SelectedAction.Software);

            selectedSoftwareButtonIndex = -1;
            selectedEnemyIndex = 0;
            HideEnemyPanel();
            DeselectEnemies();
            DeselectSelf();

            GuiState = GuiState.Executing;
        }

        /// <summary>
        /// Item-path counterpart, whose target is always the player. SelectedAction must be the
        /// UseItemAction just created, since the cast result is read for the item name. Unlike
        /// confirmSelection, it neither records used software nor resets the remembered indices.
        /// </summary>
        private void confirmItemSelection() {
            var targetActors = new List<Actor>();
            var playerActor = SingletonMonoBehaviour<BattleController>.Instance.PlayerActor;
            targetActors.Add(playerActor);
            var action = (SingletonMonoBehaviour<BattleController>.Instance.SelectedAction as UseItemAction);
            Raise(new TextTickerChangeEvent($"Patching: {action.Item.Name}"));
            
            SingletonMonoBehaviour<BattleController>.Instance.QueueBattleTurn(new BattleTurn(playerActor, targetActors, SingletonMonoBehaviour<BattleController>.Instance.SelectedAction));
            
            GuiState = GuiState.Executing;
        }

        /// <summary>
        /// Undoes the selected action against the player and every living enemy, and hides both
        /// panels. It then returns to where GuiState says the choice began: the command menu for
        /// Attacking, the software list for Magic and the bonus list for BonusMove, the last two a
        /// frame later. Other states reopen nothing here.
        /// </summary>
        public void CancelActorSelection() {
            SingletonMonoBehaviour<BattleController>.Instance.SelectedAction.CancelActionAgainstActor(SingletonMonoBehaviour<BattleController>.Instance.PlayerActor);

            var enemies = SingletonMonoBehaviour<BattleController>.Instance.GetAliveEnemies();
            foreach (var enemy in enemies) {
                SingletonMonoBehaviour<BattleController>.Instance.SelectedAction.CancelActionAgainstActor(enemy);    
            }
            
            EnemySelectPanel.SetActive(false);
            HideEnemyPanel();

            if (GuiState == GuiState.Attacking) {
                ShowMenu();
            }
            else if (GuiState == GuiState.Magic) {
                StartCoroutine(waitOneFrameForShowingSoftware());
            }
            else if (GuiState == GuiState.BonusMove) {
                StartCoroutine(waitOneFrameForShowingAllSoftware());
            }

            // Outside the item state, enemies are deselected and the battle controller leaves
            // enemy selection.
            if (GuiState != GuiState.SelectItem) {
                DeselectEnemies();    
                SingletonMonoBehaviour<BattleController>.Instance.CancelSelectEnemy();
            }
       
            StartCoroutine(WaitOneFrameToUpdateTurnOrder());
        }

        IEnumerator waitOneFrameForShowingSoftware() {
            yield return null;
            ShowSoftware();
        }

        IEnumerator waitOneFrameForShowingAllSoftware() {
            yield return null;
            ShowBonusActionSoftware();
        }
        
        /// <summary>
        /// Starts self-selection, aims the selected action at the player, then selects the player
        /// after a turn order refresh.
        /// </summary>
        IEnumerator waitOneFrameForShowingSelfSelect() {
            yield return null;
            SingletonMonoBehaviour<BattleController>.Instance.StartSelectSelf();
            SingletonMonoBehaviour<BattleController>.Instance.SelectedAction.SelectActionAgainstActor(SingletonMonoBehaviour<BattleController>.Instance.PlayerActor);
            StartCoroutine(WaitOneFrameToUpdateTurnOrder(SingletonMonoBehaviour<BattleController>.Instance.PlayerActor));
        }
        
        /// <summary>
        /// Counterpart of CancelActorSelection for the player target. It reopens the same panels
        /// based on GuiState, and outside the item state deselects everyone and leaves
        /// self-selection. It then undoes the action against the player and plays the cancel sound.
        /// </summary>
        public void CancelSelfSelection() {
            HideEnemyPanel();

            if (GuiState == GuiState.Attacking) {
                ShowMenu();
            }
            else if (GuiState == GuiState.Magic) {
                StartCoroutine(waitOneFrameForShowingSoftware());
            }
            else if (GuiState == GuiState.BonusMove) {
                StartCoroutine(waitOneFrameForShowingAllSoftware());
            }
            if (GuiState != GuiState.SelectItem) {
                DeselectEnemies();    
                DeselectSelf();  
                SingletonMonoBehaviour<BattleController>.Instance.CancelSelectSelf();
            }
            
            SingletonMonoBehaviour<BattleController>.Instance.SelectedAction.CancelActionAgainstActor(SingletonMonoBehaviour<BattleController>.Instance.PlayerActor);
            StartCoroutine(WaitOneFrameToUpdateTurnOrder());
            PlayCancelSFX();
        }

        /// <summary>
        /// Refreshes the turn order panel one frame after the call, then selects actorToSelect one
        /// frame after that; null skips the selection.
        /// </summary>
        public IEnumerator WaitOneFrameToUpdateTurnOrder(Actor actorToSelect = null) {
            yield return null;
            UpdateTurnOrderPanel();
            yield return null;
            if (actorToSelect != null) {
                actorToSelect.Select();
            }
        }

        public void PlaySelectSFX() {
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Select);
        }
        
        public void PlayConfirmSFX() {
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Confirm);
        }
        
        public void PlayCancelSFX() {
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Cancel);
        }

        /// <summary>
        /// DOFade with zero duration sets full opacity immediately, undoing any earlier fade-out
        /// before the new text is shown.
        /// </summary>
        public void ShowStatusText(string text) {
            StatusText.DOFade(1, 0);
            StatusText.text = text;
            StatusText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Holds the text for half a second, fades it out over 1.5 seconds, and only then
        /// deactivates it.
        /// </summary>
        public void HideStatusText() {
            StatusText.DOFade(0, 1.5f).SetDelay(0.5f).OnComplete(() => { StatusText.gameObject.SetActive(false); });
        }

        public void ShowTurnOrderPanel() {
            TurnOrderPanel.gameObject.SetActive(true);
        }

        public void HideTurnOrderPanel() {
            TurnOrderPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// The panel always receives the player first, followed by the living enemies.
        /// </summary>
        public void UpdateTurnOrderPanel() {
            var actors = new List<Actor>();
            actors.Add(SingletonMonoBehaviour<BattleController>.Instance.PlayerActor);
            actors.AddRange(SingletonMonoBehaviour<BattleController>.Instance.GetAliveEnemies());
            
            TurnOrderPanel.UpdateTurnOrder(actors);
        }

        /// <summary>
        /// Returns focus to whatever was selected when the exit menu opened.
        /// </summary>
        public void HideExitMenu() {
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.MenuClose);
            EventSystem.SetSelectedGameObject(previouslySelectedGameObjectOnExit);
            ExitMenu.SetActive(false);
        }

        /// <summary>
        /// Focus is saved and then cleared, so no selectable beneath the exit menu keeps focus
        /// while it is open.
        /// </summary>
        public void ShowExitMenu() {
            SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.MenuOpen);
            previouslySelectedGameObjectOnExit = EventSystem.currentSelectedGameObject;
            EventSystem.SetSelectedGameObject(null);
            ExitMenu.SetActive(true);
        }

        /// <summary>
        /// Objects without an InfoText leave the ticker unchanged.
        /// </summary>
        public void OnMenuItemSelect(BaseEventData data) {
            var infoText = data.selectedObject.GetComponent<InfoText>();
            if (infoText != null) {
                Raise(new TextTickerChangeEvent(infoText.Text));    
            }
        }

        /// <summary>
        /// The new instance is not parented here; the container, actor, stat type, value and crit
        /// flag are all passed to StatText.Initialise.
        /// </summary>
        public void CreateStatText(Actor actor, ActionStatType actionStatType, string statValue, bool isCrit = false) {
            var statTextPrefab = Instantiate(StatTextPrefab);
            var statText = statTextPrefab.GetComponent<StatText>();
            statText.Initialise(StatTextsContainer, actor, actionStatType, statValue, isCrit, 2.5f);
        }
    }
}
