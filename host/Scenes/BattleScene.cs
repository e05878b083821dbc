// Scene 2, the battle screen: BattleController (with its Animator, the gui manager, enemy controller and
// cutscene controller on one object), the battle world (backdrop, the player's actor, the enemies' slot),
// the world canvas (positions, status icon rows, select icons, stat texts), the battle canvas (player panel,
// ticker, turn order, battle menu, software/target/item lists, dialog, tutorial, install panel, bonus move
// input, flash), the results screen (the battle blurred behind it) and an EventSystem, wired as in the editor.
// The camera shakes on hits; BattleResolution lays the battle out again when the render size changes. The world,
// its canvas and the background are in render units (GameController.GetRenderSize), as the battle camera sees them.
using System.Collections.Generic;
using Code.Game;
using Code.Game.Battle;
using Code.Game.Battle.Behaviours;
using Code.Game.Behaviours.Sprites;
using Code.Game.CameraUtils;
using Code.Game.Entities;
using Code.Game.Gui;
using Code.Game.Gui.Behaviours;
using Code.Game.Gui.Widgets;
using Code.Game.Gui.Widgets.Battle;
using Code.Game.Gui.Widgets.GameMenu;
using Code.Game.Input;
using Code.Game.PostProcessing;
using InControl;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    internal static class BattleScene
    {
        /// <summary>
        /// GameController.Instance must exist, since its render size sets the camera and the
        /// canvases. The orthographic size is half the render height: a height of 180 gives 90.
        /// </summary>
        public static void Create()
        {
            var camera = Build.Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            camera.orthographic = true;
            camera.gameObject.AddComponent<CameraShake>().Camera = camera;
            var size = GameController.Instance.GetRenderSize();
            camera.orthographicSize = size.y / 2;

            // The EventSystem takes its input from InControl, with an adapter module beside it.
            var events = Build.Add<EventSystem>("EventSystem");
            events.gameObject.AddComponent<InControlInputModule>();
            events.gameObject.AddComponent<InputModuleActionAdapter>();

            // One object: the gui manager first (its Start before the controller's), the controller and its intro Animator.
            var go = Build.Go("BattleController");
            var gui = go.AddComponent<BattleGuiManager>();
            var battle = go.AddComponent<BattleController>();
            // The Intro Animator sits on the controller's own object, next to the four battle
            // components.
            BattlePrefabs.Anim(go, "Intro");
            battle.BattleGuiManager = gui;
            battle.BattleCutsceneController = go.AddComponent<BattleCutsceneController>();
            var enemies = battle.BattleEnemyController = go.AddComponent<BattleEnemyController>();
            // Enemies starts as an empty list; the scene puts no enemy in it.
            enemies.Enemies = new List<GameObject>();
            // The music lengths come from the Clip helper below: 90 s for the battle track, 100 s
            // for the boss.
            battle.BattleMusic = Clip("battle", 90);
            battle.BossMusic = Clip("boss", 100);

            // The battle world, in the canvas' units: (0, 0) is the centre of the camera's view.
            var world = Build.Go("BattleWorld");
            battle.BattleWorldAnimator = BattlePrefabs.Anim(world, "Intro");
            var backdrop = battle.BattleBackdrop = Build.Go("Backdrop", world.transform).AddComponent<BattleBackdrop>();
            (backdrop.Sky, backdrop.Background, backdrop.Far, backdrop.Mid, backdrop.Near) =
                (Layer("Sky", backdrop), Layer("Background", backdrop), Layer("Far", backdrop), Layer("Mid", backdrop), Layer("Near", backdrop));
            // The glitch goes on the Background layer's sprite object, with a pixel size of 2 and
            // an intensity of 0.25.
            var glitch = backdrop.Background.gameObject.AddComponent<BattleBackgroundGlitch>();
            (glitch.PixelSize, glitch.GlitchIntensity) = (2, 0.25f);
            // The player's actor is built like an enemy's, but with no EnemyAttackable, sheet or
            // AI. It sits under its own PlayerContainer.
            var player = battle.PlayerActor = EnemyPrefabs.Actor("PlayerActor", Build.Go("PlayerContainer", world.transform).transform, "player_battle");
            battle.Player = player.gameObject;
            player.IsPlayer = true;
            // An empty object in the world, handed to the enemy controller as the enemies' parent.
            enemies.EnemiesGameObject = Build.Go("Enemies", world.transform).transform;

            // The world canvas, centred on the world's origin, as BattleResolution lays it out.
            var worldCanvas = CameraCanvas("WorldCanvas", camera, RenderMode.WorldSpace, size, new Vector2(0.5f, 0.5f), Vector2.zero).transform;
            battle.WorldCanvasAnimator = BattlePrefabs.Anim(worldCanvas.gameObject, "Intro");
            // New RectTransforms anchor and pivot at their centre, so these positions count from
            // the canvas centre. The enemy panel, 160 wide at x 101, spans x 21 to 181.
            battle.PlayerPosition = Rect("PlayerPosition", worldCanvas, new Vector2(-106, -20), new Vector2(22, 22));
            enemies.EnemyPositionPanel = Rect("EnemyPositionPanel", worldCanvas, new Vector2(101, -21), new Vector2(160, 22));
            enemies.EnemyPositionPanel.gameObject.AddComponent<PixelPerfecter>();
            // The containers of what follows the actors have their corner at the canvas' centre: a position in them is a world position.
            gui.StatusEffectIcons = gui.StatusEffectIconsContainer = Rect("StatusEffectIcons", worldCanvas, Vector2.zero, Vector2.zero).gameObject;
            // The player's row is parented to the zero-size container and anchored at its corner,
            // so (-106, 12) is a world position. That is 32 above PlayerPosition's y of -20, at
            // the same x.
            player.StatusEffectIcons = BattlePrefabs.StatusEffectIcons("PlayerStatusEffects", gui.StatusEffectIconsContainer.transform);
            player.StatusEffectIcons.Actor = player;
            var row = (RectTransform)player.StatusEffectIcons.transform;
            (row.anchorMin, row.anchorMax, row.anchoredPosition) = (Vector2.zero, Vector2.zero, new Vector2(-106, 12));
            gui.SelectIconContainer = Rect("SelectIcons", worldCanvas, Vector2.zero, Vector2.zero).gameObject;
            gui.StatTextsContainer = Rect("StatTexts", worldCanvas, Vector2.zero, Vector2.zero).gameObject;

            // The background: a camera-space canvas whose left edge BattleGuiManager puts on the view's left edge.
            var background = gui.BackgroundCanvas = CameraCanvas("BackgroundCanvas", camera, RenderMode.ScreenSpaceCamera, size, new Vector2(0, 0.5f), new Vector2(-size.x / 2, 0));
            gui.BackgroundCanvasPosition = (RectTransform)background.transform;
            // The background image starts inactive and has no sprite.
            gui.BackgroundImage = Build.Image("BackgroundImage", background.transform, null, null, false);
            gui.BackgroundScroll = Build.Image("BackgroundScroll", background.transform, "battle_scroll");
            gui.TopGridScroll = Build.Image("TopGridScroll", background.transform, "battle_grid").gameObject;
            var grid = gui.TopGridScroll.AddComponent<UIColorFlash>();
            grid.Image = gui.TopGridScroll.GetComponent<Image>();
            (grid.ImageColor, grid.ImageColorFlash) = (new Color(1, 1, 1, 0.5f), new Color(1, 0.3f, 0.3f, 0.8f));
            GridLines(background.transform, size);

            // The battle canvas comes from Build.Canvas, so it takes the screen size at the moment
            // the scene is built.
            var canvas = Build.Canvas("BattleCanvas").transform;
            gui.MainCamera = camera;
            gui.EventSystem = events;
            UserPanel(gui, canvas);
            gui.StatusText = Build.Text("StatusText", canvas);
            Menu(gui, canvas);
            Lists(gui, canvas);
            gui.Dialog = Dialog(canvas, events);
            gui.ExitMenu = Build.Text("ExitMenu", canvas, "Quit the game?").gameObject;
            gui.BattleTutorial = Tutorial(canvas);
            gui.EquipTabContent = EquipPanel.Create(canvas, events);
            gui.BonusMoveInputManager = BonusMoveInput(canvas);
            gui.BattleFlash = Build.Image("BattleFlash", canvas).gameObject.AddComponent<BattleFlash>();
            gui.BattleFlash.Image = gui.BattleFlash.GetComponent<Image>();
            // These names must already be registered by BattlePrefabs.Register when Create runs,
            // since each is fetched once here.
            gui.SoftwareButtonPrefab = Engine.GetPrefab("SoftwareButton");
            gui.EnemySelectButtonPrefab = Engine.GetPrefab("EnemySelectButton");
            gui.ItemButtonPrefab = Engine.GetPrefab("ItemButton");
            gui.StatusEffectIconsPrefab = Engine.GetPrefab("StatusEffectIcons");
            gui.SelectIconPrefab = Engine.GetPrefab("SelectIcon");
            gui.StatTextPrefab = Engine.GetPrefab("StatText");

            Results();

            // BattleResolution gets the camera, a PixelRenderer newly added to that camera, the
            // world canvas and both controllers.
            var resolution = Build.Add<BattleResolution>("BattleResolution");
            (resolution.MainCamera, resolution.PixelRenderer) = (camera, camera.gameObject.AddComponent<PixelRenderer>());
            (resolution.WorldCanvas, resolution.BattleController, resolution.BattleEnemyController) = (worldCanvas.GetComponent<Canvas>(), battle, enemies);
        }

        private static AudioClip Clip(string name, float length)
        {
            var clip = Build.Clip(name);
            // The length is set by hand on the clip Build.Clip returns, from the seconds given
            // here.
            clip.length = length;
            return clip;
        }

        // A canvas that the battle camera sees (world or camera space), laid out in render units.
        private static Canvas CameraCanvas(string name, Camera camera, RenderMode mode, Vector2 size, Vector2 pivot, Vector2 position)
        {
            // Build.Canvas sizes the canvas to the screen; the pivot, size and position set below
            // replace that with render units.
            var canvas = Build.Canvas(name);
            (canvas.renderMode, canvas.worldCamera) = (mode, camera);
            var rect = (RectTransform)canvas.transform;
            (rect.pivot, rect.sizeDelta, rect.anchoredPosition) = (pivot, size, position);
            return canvas;
        }

        private static RectTransform Rect(string name, Transform parent, Vector2 position, Vector2 size)
        {
            var rect = (RectTransform)Build.Ui(name, parent).transform;
            (rect.anchoredPosition, rect.sizeDelta) = (position, size);
            return rect;
        }

        // A backdrop layer: a sprite on a UI object, under a parent that is hidden when the set has no such layer.
        private static SpriteRenderer Layer(string name, BattleBackdrop backdrop) =>
            Build.Ui(name, Build.Go(name + "Layer", backdrop.transform).transform).AddComponent<SpriteRenderer>();

        // The floor's grid: a line that scrolls down and loops, and a line that swings in from the right to the view's bottom.
        private static void GridLines(Transform background, Vector2 size)
        {
            var across = Build.Image("GridLineAcross", background, "grid_line").gameObject.AddComponent<BattleGridHorizontalLine>();
            (across.DistanceToTravel, across.Duration) = (-40, 1);
            var down = Build.Add<LineRenderer>("GridLineDown", background);
            down.positionCount = 2;
            // Only point 1 is set: 40 right and half the render height down. A height of 180 puts
            // it at (40, -90), the view's bottom.
            down.SetPosition(1, new Vector3(40, -size.y / 2, 0));
            down.gameObject.AddComponent<BattleGridVerticalLine>();
        }

        private static Slider Bar(string name, Transform parent, bool text = true)
        {
            var slider = Build.Ui(name, parent).AddComponent<Slider>();
            // Navigation None keeps the sliders out of menu navigation. The Value text is added
            // only when text is true.
            slider.navigation = new Navigation { mode = Navigation.Mode.None };
            if (text) Build.Text("Value", slider.transform);
            return slider;
        }

        // A bar whose fill, drawn with a bordered sprite, keeps at least the sprite's border (SliderMinValueSize).
        private static Slider MinValueSize(Slider slider)
        {
            var area = (RectTransform)Build.Ui("Fill Area", slider.transform).transform;
            (area.anchorMin, area.anchorMax, area.sizeDelta) = (Vector2.zero, Vector2.one, Vector2.zero);
            var fill = Build.Image("Fill", area, "bar_fill");
            fill.sprite.border = new Vector4(3, 0, 3, 0);
            slider.fillRect = (RectTransform)fill.transform;
            slider.gameObject.AddComponent<SliderMinValueSize>();
            return slider;
        }

        // The player's bars, and the user panel (ticker and turn order) that battle dialogs hide.
        private static void UserPanel(BattleGuiManager gui, Transform canvas)
        {
            // The HP and MP labels come just before their bars. The time and bonus move bars have
            // no value text.
            var panel = Build.Image("PlayerPanel", canvas, "player_panel").transform;
            Build.Text("HP", panel, "HP");
            gui.HealthSlider = MinValueSize(Bar("HealthSlider", panel));
            Build.Text("MP", panel, "MP");
            gui.MagicSlider = MinValueSize(Bar("MagicSlider", panel));
            gui.TimeSlider = Bar("TimeSlider", panel, false);
            gui.BonusMoveSlider = Bar("BonusMoveSlider", panel, false);
            // UserPanel is a sibling of PlayerPanel under the canvas, not inside it. The ticker's
            // text is its own Text, with UseEvents on.
            gui.UserPanel = Build.Ui("UserPanel", canvas);
            var ticker = Build.Text("Ticker", gui.UserPanel.transform).gameObject.AddComponent<TextTicker>();
            (ticker.text, ticker.UseEvents) = (ticker.GetComponent<Text>(), true);
            gui.TurnOrderPanel = Build.Ui("TurnOrder", gui.UserPanel.transform).AddComponent<TurnOrderPanel>();
            gui.TurnOrderPanel.TurnOrderIconPrefab = Engine.GetPrefab("TurnOrderIcon");
            // EnemyPanel is an empty UI object.
            gui.EnemyPanel = Build.Ui("EnemyPanel", canvas);
        }

        // The battle menu: Attack, Execute, Jack, Patch, Cache and Install, each wired as in the inspector.
        private static void Menu(BattleGuiManager gui, Transform canvas)
        {
            gui.MenuPanel = Build.Image("MenuPanel", canvas, "menu_panel").gameObject;
            var buttons = Build.Ui("Buttons", gui.MenuPanel.transform);
            buttons.AddComponent<VerticalLayoutGroup>();
            ButtonAction Item(string label, string info, bool selectAction, params string[] methods)
            {
                // Each menu entry is named and labelled by its text, and is laid out by the
                // Buttons object's VerticalLayoutGroup.
                var b = BattlePrefabs.Entry(label, buttons.transform, label);
                b.gameObject.AddComponent<InfoText>().Text = info;
                // The Select call goes on the EventTrigger that Entry already added, and receives
                // the event data.
                Build.Trigger(b.gameObject, EventTriggerType.Select, gui, nameof(BattleGuiManager.SetSelectedMenuButtonIndex));
                var action = b.gameObject.AddComponent<ButtonAction>();
                // OnClick calls run in the order added: SelectAction when asked, then the given
                // methods, then PlayConfirmSFX. For Attack that is SelectAction,
                // SetStateAttacking, HideMenu, ShowEnemyPanel, PlayConfirmSFX.
                if (selectAction) Build.OnClick(b, action, nameof(ButtonAction.SelectAction));
                foreach (var m in methods) Build.OnClick(b, gui, m);
                Build.OnClick(b, gui, nameof(BattleGuiManager.PlayConfirmSFX));
                return action;
            }
            const string hide = nameof(BattleGuiManager.HideMenu);
            gui.AttackButtonAction = Item("Attack", "Attack one enemy.", true,
                nameof(BattleGuiManager.SetStateAttacking), hide, nameof(BattleGuiManager.ShowEnemyPanel));
            gui.ExecuteButtonAction = Item("Execute", "Run installed software.", false,
                nameof(BattleGuiManager.SetStateMagic), hide, nameof(BattleGuiManager.ShowSoftware));
            gui.BonusMoveButtonAction = Item("Jack", "Jack in: a bonus move.", false,
                nameof(BattleGuiManager.SetStateBonusMove), hide, nameof(BattleGuiManager.ShowBonusActionSoftware));
            gui.PatchButtonAction = Item("Patch", "Use an item.", false,
                nameof(BattleGuiManager.SetStateSelectItem), hide, nameof(BattleGuiManager.ShowItemsMenu));
            gui.DefendButtonAction = Item("Cache", "Defend and store a turn.", true,
                nameof(BattleGuiManager.SetStateDefend), hide, nameof(BattleGuiManager.ImmediatePlayerSelect));
            // Install's ButtonAction is not stored on the gui manager, and its only call besides
            // the sound is ShowInstallPanel.
            Item("Install", "Change the installed software.", false, nameof(BattleGuiManager.ShowInstallPanel));
        }

        // The software list, the target list with its proxies, and the item list.
        private static void Lists(BattleGuiManager gui, Transform canvas)
        {
            gui.ButtonPanel = Build.Image("ButtonPanel", canvas, "list_panel").gameObject;
            gui.ButtonPanel.AddComponent<ScrollRect>();
            gui.ButtonScrollPanel = Build.Ui("ButtonScrollPanel", gui.ButtonPanel.transform);
            gui.ButtonScrollPanel.AddComponent<VerticalLayoutGroup>();
            // The two Cancel calls become two Cancel entries on one EventTrigger: HideSoftware
            // first, then ShowMenuFromSoftware.
            gui.CancelSoftwareSelectionProxy = Proxy("CancelSoftwareSelectionProxy", canvas,
                (EventTriggerType.Cancel, gui, nameof(BattleGuiManager.HideSoftware)), (EventTriggerType.Cancel, gui, nameof(BattleGuiManager.ShowMenuFromSoftware)));

            gui.EnemySelectPanel = Build.Image("EnemySelectPanel", canvas, "list_panel").gameObject;
            gui.EnemySelectPanelItems = Build.Ui("Targets", gui.EnemySelectPanel.transform);
            // This proxy sits inside the enemy select panel: Submit confirms a multiple selection
            // and Cancel cancels it. Its Selectable is what gets stored.
            gui.SelectAllEnemiesProxy = Proxy("SelectAllEnemiesProxy", gui.EnemySelectPanel.transform,
                (EventTriggerType.Submit, gui, nameof(BattleGuiManager.ConfirmMultipleEnemySelection)),
                (EventTriggerType.Cancel, gui, nameof(BattleGuiManager.CancelActorSelection))).GetComponent<Selectable>();
            // This one has no calls and lies directly on the canvas.
            gui.CancelEnemySelectionProxy = Proxy("CancelEnemySelectionProxy", canvas);

            gui.ItemPanel = Build.Image("ItemPanel", canvas, "list_panel").gameObject;
            gui.ItemScrollPanelContent = Build.Ui("Items", gui.ItemPanel.transform);
        }

        // A selectable that only stands in for the selection, with inspector-set event calls.
        private static GameObject Proxy(string name, Transform parent, params (EventTriggerType type, Object target, string method)[] calls)
        {
            var proxy = Build.Ui(name, parent);
            // Navigation None keeps the proxy from being reached by arrow navigation; it is
            // selected only by the code that uses it.
            proxy.AddComponent<Selectable>().navigation = new Navigation { mode = Navigation.Mode.None };
            foreach (var c in calls) Build.Trigger(proxy, c.type, c.target, c.method);
            return proxy;
        }

        private static Dialog Dialog(Transform canvas, EventSystem events)
        {
            var dialog = Build.Image("Dialog", canvas, "dialog_box").gameObject.AddComponent<Dialog>();
            BattlePrefabs.Anim(dialog.gameObject, "Dialog");
            (dialog.EventSystem, dialog.IsBattleDialog) = (events, true);
            dialog.DialogTitleText = Build.Text("Title", dialog.transform);
            // The body is a TextPic, and the ticker is given that same component both as its text
            // and as its TextPic.
            dialog.DialogBodyText = Build.Ui("Body", dialog.transform).AddComponent<TextPic>();
            dialog.TextTicker = dialog.DialogBodyText.gameObject.AddComponent<TextTicker>();
            (dialog.TextTicker.text, dialog.TextTicker.TextPic) = (dialog.DialogBodyText, dialog.DialogBodyText);
            var ok = Build.Image("Ok", dialog.transform, "dialog_ok");
            // The Ok image is both a Selectable and a BasicActor with the "Icon" controller. The
            // Skip and Portrait containers start inactive.
            dialog.OkSelectable = ok.gameObject.AddComponent<Selectable>();
            dialog.OkActor = ok.gameObject.AddComponent<BasicActor>();
            BattlePrefabs.Anim(ok.gameObject, "Icon");
            dialog.SkipContainer = Build.Ui("Skip", dialog.transform, false);
            dialog.DialogAndPortraitContainer = (RectTransform)dialog.transform;
            dialog.PortraitContainer = Build.Ui("Portrait", dialog.transform, false);
            dialog.PortraitSprite = Build.Image("PortraitSprite", dialog.PortraitContainer.transform, "portrait").gameObject;
            dialog.PortraitAnimator = dialog.PortraitSprite.AddComponent<BasicAnimation>();
            BattlePrefabs.Anim(dialog.PortraitSprite, "Icon");
            return dialog;
        }

        private static GuiTutorial Tutorial(Transform canvas)
        {
            // The tutorial panel starts inactive. Its pages are added to TutorialScreens in the
            // order written.
            var tutorial = Build.Image("BattleTutorial", canvas, "tutorial_panel", null, false).gameObject.AddComponent<GuiTutorial>();
            foreach (var page in new[]
            {
                "Your turn timer fills at your speed. When it is full, choose a move from the menu.",
                "Execute runs software, paid with MP. Cache defends and stores a turn. Hits fill your Jack meter.",
            })
            {
                tutorial.TutorialScreens.Add(Build.Text("Page", tutorial.transform, page).gameObject.AddComponent<GuiTutorialItem>());
            }
            return tutorial;
        }

        private static BonusMoveInputManager BonusMoveInput(Transform canvas)
        {
            var bonus = Build.Ui("BonusMoveInput", canvas).AddComponent<BonusMoveInputManager>();
            // Both prefabs are taken from the registry, so BonusInput and BonusParticles must be
            // registered first.
            bonus.InputButtonPrefab = Engine.GetPrefab("BonusInput");
            bonus.BonusParticleEmitterPrefab = Engine.GetPrefab("BonusParticles");
            bonus.PerfectAudioClip = Clip("sfx_bonus_perfect", 1);
            var panel = Build.Image("BonusInputPanel", bonus.transform, "bonus_panel");
            bonus.BonusInputPanel = (RectTransform)panel.transform;
            // The panel's BasicActor sits beside the BonusPanel Animator, whose triggers are
            // Normal, Success and Fail.
            bonus.BonusInputPanelActor = panel.gameObject.AddComponent<BasicActor>();
            BattlePrefabs.Anim(panel.gameObject, "BonusPanel");
            bonus.BonusInputsContainer = (RectTransform)Build.Ui("BonusInputs", panel.transform).transform;
            bonus.EffectContainer = (RectTransform)Build.Image("Effect", panel.transform, "bonus_effect").transform;
            // The particle area hangs under the manager's root, not under the panel.
            bonus.BonusParticles = (RectTransform)Build.Ui("BonusParticles", bonus.transform).transform;
            return bonus;
        }

        // The results screen: the player's experience panel, one panel a software used, and the continue prompt.
        private static void Results()
        {
            var results = Build.Add<BattleResultsManager>("BattleResults");
            var canvas = Build.Canvas("ResultsCanvas", results.transform);
            results.ResultsCanvas = canvas.gameObject;
            // The blur profile is made in code with 2 blur iterations and set on a global volume
            // under the results canvas.
            var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
            profile.AddSettings<Blur>().BlurIterations.value = 2;
            var blur = Build.Add<PostProcessVolume>("ResultsBlur", canvas.transform);
            (blur.sharedProfile, blur.isGlobal) = (profile, true);
            Build.Text("Title", canvas.transform, "Intrusion repelled");
            results.PlayerPanel = BattlePrefabs.XPPanel<GenericXPPanel>("PlayerPanel", canvas.transform, true);
            results.SoftwarePanel = Build.Ui("SoftwarePanel", canvas.transform);
            results.SoftwareComponentPanel = Build.Ui("SoftwareXP", results.SoftwarePanel.transform);
            results.SoftwareXPPanelPrefab = Engine.GetPrefab("SoftwareXPPanel");
            results.SkipText = Build.Text("Skip", canvas.transform, "[D] Skip").gameObject;
            // The continue icon starts inactive, while the Skip, Continue text and LoadingIcon
            // objects start active.
            results.ContinueImage = Build.Image("ContinueIcon", canvas.transform, "key_d", null, false).gameObject;
            results.ContinueText = Build.Text("Continue", canvas.transform, "Continue").gameObject;
            // The fade overlay starts fully transparent (Color.clear).
            results.FadeOverlay = Build.Image("FadeOverlay", canvas.transform, null, Color.clear);
            results.LoadingIcon = Build.Image("LoadingIcon", canvas.transform, "loading_icon").gameObject;
        }
    }
}
