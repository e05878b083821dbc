// The world shell's HUD: WorldGuiManager on the "WorldUI" canvas with its widgets (player signs, danger and
// loading icons, location and popup texts, objective status, input helper, dialogs, receive dialogs,
// encounter tutorial, cutscene bars, exit menu, game over and the portal UI), wired as in the editor.
using System.Collections.Generic;
using Code.Game;
using Code.Game.Behaviours;
using Code.Game.Entities;
using Code.Game.Gui;
using Code.Game.Gui.Behaviours;
using Code.Game.Gui.Widgets;
using Code.Game.Gui.Widgets.GameMenu;
using Code.Game.Gui.Widgets.Objectives;
using Code.Game.Gui.Widgets.World;
using Code.Game.Input;
using InControl;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    internal static class WorldHud
    {
        public static WorldGuiManager Create(Transform parent, WorldController world)
        {
            // world.EventSystem must already be assigned when Create runs. It is read once here
            // and handed to every dialog, so assigning it afterwards would leave the dialogs
            // holding the earlier value.
            var events = world.EventSystem;
            var gui = Build.Add<WorldGuiManager>("WorldGuiManager", parent);
            // The WorldUI canvas is a child of the manager object, and every widget below is built
            // under the canvas transform. WorldShell takes this canvas's GameObject as WorldUI.
            gui.Canvas = Build.Canvas("WorldUI", gui.transform);
            var ui = gui.Canvas.transform;

            gui.PortalUI = Build.Ui("PortalUI", ui);
            // Unity throws when a tag is assigned that is not defined in the project's tag list,
            // so "PortalUI" has to exist there.
            gui.PortalUI.tag = "PortalUI";

            // PlayerPanel is the container. PlayerUI groups the four signs so they move as one.
            // ThinkIcon sits beside PlayerUI under the panel, so it can be placed apart from the
            // signs.
            gui.PlayerPanel = (RectTransform)Build.Ui("PlayerPanel", ui).transform;
            gui.PlayerUI = (RectTransform)Build.Ui("PlayerUI", gui.PlayerPanel).transform;
            gui.PlayerExclamation = Build.Image("Exclamation", gui.PlayerUI, "sign_exclamation").gameObject;
            gui.PlayerExit = Build.Image("Exit", gui.PlayerUI, "sign_exit").gameObject;
            gui.PlayerStealth = Build.Image("Stealth", gui.PlayerUI, "sign_stealth").gameObject;
            gui.PlayerShop = Build.Image("Shop", gui.PlayerUI, "sign_shop").gameObject;
            gui.ThinkIcon = (RectTransform)Build.Image("ThinkIcon", gui.PlayerPanel, "icon_think").transform;
            // UpdateGUI places the signs and the think icon at the player's screen point, from the screen's bottom-left corner.
            (gui.PlayerPanel.anchorMin, gui.PlayerPanel.anchorMax, gui.PlayerPanel.sizeDelta) = (Vector2.zero, Vector2.one, Vector2.zero);
            // Min and max anchors are both (0,0), so each rect keeps its own size. Its
            // anchoredPosition is then a plain offset from the panel's corner rather than a
            // stretch margin.
            gui.PlayerUI.anchorMin = gui.PlayerUI.anchorMax = gui.ThinkIcon.anchorMin = gui.ThinkIcon.anchorMax = Vector2.zero;

            gui.DangerIcon = Build.Image("DangerIcon", ui, "icon_danger").gameObject;
            gui.LoadingIcon = Build.Image("LoadingIcon", ui, "loading_icon").gameObject;
            // These two texts, like the danger and loading icons above, get no localisation id
            // here, so no fixed string is bound to them.
            gui.LocationText = Build.Text("LocationText", ui);
            gui.PopupText = Build.Text("PopupText", ui);

            gui.ObjectiveStatus = Build.Add<ObjectiveStatus>("ObjectiveStatus", ui);
            gui.ObjectiveStatus.gameObject.AddComponent<Animator>();
            gui.ObjectiveStatus.ObjectiveStatusDisplay = Build.Image("Display", gui.ObjectiveStatus.transform, "objective_panel").gameObject;
            // Passing a null id makes IconText skip localisation, so this text carries device
            // icons but no bound string.
            gui.ObjectiveStatus.TextPic = IconText("Text", gui.ObjectiveStatus.ObjectiveStatusDisplay.transform, null);

            // Only a keyboard set is built, so WorldInputHelperSets ends up with exactly one
            // entry. Each hint is an IconText, so key names in its string show as icons.
            gui.WorldInputHelper = Build.Ui("InputHelper", ui).AddComponent<WorldInputHelper>();
            var keys = Build.Ui("Keyboard", gui.WorldInputHelper.transform).AddComponent<WorldInputHelperSet>();
            keys.InputDeviceClass = InputDeviceClass.Keyboard;
            keys.ActionText = IconText("ActionText", keys.transform, "HelperAction").gameObject;
            keys.CancelText = IconText("CancelText", keys.transform, "HelperCancel").gameObject;
            keys.StealthText = IconText("StealthText", keys.transform, "HelperStealth").gameObject;
            keys.InventoryText = IconText("InventoryText", keys.transform, "HelperInventory").gameObject;
            keys.SkipText = IconText("SkipText", keys.transform, "HelperSkip").gameObject;
            gui.WorldInputHelper.WorldInputHelperSets = new List<WorldInputHelperSet> { keys };

            // The two dialogs are built the same way and share the EventSystem. They differ only
            // in their name and in IsMainDialog, which is false here and true for mainDialog.
            gui.dialog = Dialog("Dialog", ui, events, false);
            gui.mainDialog = Dialog("MainDialog", ui, events, true);
            gui.ReceiveSoftwareDialog = ReceiveSoftware(ui, events);
            gui.ReceiveHardwareDialog = ReceiveHardware(ui, events);

            gui.EncounterTutorial = Build.Image("EncounterTutorial", ui, "tutorial_panel").gameObject.AddComponent<GuiTutorial>();
            // Each id is used both as the screen's object name and as its localised string id.
            // Screens are appended in this order, so EncounterTutorial1 is at index 0.
            // TutorialScreens must already be a list, because it is added to, not assigned.
            foreach (var id in new[] { "EncounterTutorial1", "EncounterTutorial2" })
            {
                var screen = Build.Ui(id, gui.EncounterTutorial.transform).AddComponent<GuiTutorialItem>();
                IconText("Text", screen.transform, id);
                gui.EncounterTutorial.TutorialScreens.Add(screen);
            }

            gui.CutsceneBars = Build.Ui("CutsceneBars", ui);
            var bars = (RectTransform)gui.CutsceneBars.transform;
            (bars.anchorMin, bars.anchorMax, bars.sizeDelta) = (Vector2.zero, Vector2.one, Vector2.zero);
            gui.CutsceneBarTop = Bar("Top", gui.CutsceneBars.transform, 1);
            gui.CutsceneBarBottom = Bar("Bottom", gui.CutsceneBars.transform, 0);

            gui.ExitMenu = Build.Image("ExitMenu", ui, "menu_panel").gameObject;
            Localised(Build.Text("Question", gui.ExitMenu.transform), "ExitMenuQuestion");
            // nameof ties each callback to a WorldController method at compile time. Renaming the
            // method keeps the binding, although the binding is still made by string.
            gui.ExitMenuYesSelectable = Button("Yes", gui.ExitMenu.transform, "Yes", world, nameof(WorldController.OnSelectExitMenuYes));
            gui.ExitMenuNoSelectable = Button("No", gui.ExitMenu.transform, "No", world, nameof(WorldController.OnSelectExitMenuNo));

            gui.GameOverPanel = Build.Image("GameOver", ui, "game_over").gameObject;
            Localised(Build.Text("Title", gui.GameOverPanel.transform), "GameOver");
            gui.GameOverContinue = Button("Continue", gui.GameOverPanel.transform, "GameOverContinue", world, nameof(WorldController.GameOverSelectContinue));
            // Only Continue is stored on the manager. Back exists only in the hierarchy, with its
            // own callback.
            Button("Back", gui.GameOverPanel.transform, "GameOverBack", world, nameof(WorldController.GameOverSelectBack));
            return gui;
        }

        private static Dialog Dialog(string name, Transform parent, EventSystem events, bool main)
        {
            var d = Build.Image(name, parent, "dialog_panel").gameObject.AddComponent<Dialog>();
            d.gameObject.AddComponent<Animator>();
            d.EventSystem = events;
            d.IsMainDialog = main;
            d.DialogAndPortraitContainer = (RectTransform)d.transform;
            d.PortraitContainer = Build.Ui("Portrait", d.transform);
            d.PortraitSprite = Build.Image("PortraitSprite", d.PortraitContainer.transform, "portrait").gameObject;
            d.PortraitAnimator = d.PortraitSprite.AddComponent<BasicAnimation>();
            d.PortraitSprite.AddComponent<Animator>();
            d.PortraitStatic = Build.Image("PortraitStatic", d.PortraitContainer.transform, "portrait_static").gameObject;
            d.DialogTitleText = Build.Text("Title", d.transform);
            d.DialogBodyText = IconText("Body", d.transform, null);
            // In the chained assignment, the ticker's TextPic and its text both receive the same
            // body TextPic. This works because TextPic derives from Text.
            d.TextTicker = d.DialogBodyText.gameObject.AddComponent<TextTicker>();
            d.TextTicker.text = d.TextTicker.TextPic = d.DialogBodyText;
            d.TextTicker.AudioSource = d.TextTicker.gameObject.AddComponent<AudioSource>();
            d.TextTicker.AudioSource.clip = Build.Clip("sfx_text_tick");
            // With playOnAwake off, the tick clip does not sound when the dialog activates. It
            // plays only when code starts it.
            d.TextTicker.AudioSource.playOnAwake = false;
            var ok = Build.Image("Ok", d.transform, "icon_ok");
            // The Ok icon is a Button for UI selection. It also has a BasicActor and its own
            // Animator.
            d.OkSelectable = ok.gameObject.AddComponent<Button>();
            d.OkActor = ok.gameObject.AddComponent<BasicActor>();
            ok.gameObject.AddComponent<Animator>();
            // The skip hint is an IconText localised with "HelperSkip", the same string the
            // keyboard input helper uses.
            d.SkipContainer = IconText("Skip", d.transform, "HelperSkip").gameObject;
            return d;
        }

        private static ReceiveSoftwareDialog ReceiveSoftware(Transform parent, EventSystem events)
        {
            var d = Build.Image("ReceiveSoftwareDialog", parent, "dialog_panel").gameObject.AddComponent<ReceiveSoftwareDialog>();
            d.gameObject.AddComponent<Animator>();
            d.EventSystem = events;
            d.NameText = Build.Text("Name", d.transform);
            d.TypeIcon = Build.Image("TypeIcon", d.transform);
            d.TypeText = Build.Text("Type", d.transform);
            d.DescriptionText = Build.Text("Description", d.transform);
            return d;
        }

        private static ReceiveHardwareDialog ReceiveHardware(Transform parent, EventSystem events)
        {
            var d = Build.Image("ReceiveHardwareDialog", parent, "dialog_panel").gameObject.AddComponent<ReceiveHardwareDialog>();
            d.gameObject.AddComponent<Animator>();
            d.EventSystem = events;
            d.NameText = Build.Text("Name", d.transform);
            // This local function captures d, so every stat is parented under this dialog. It
            // loads the three materials by name on each call, which makes 24 lookups for the eight
            // stats below.
            NewHardwareUpdatableStat Stat(string name)
            {
                var s = Build.Ui(name, d.transform).AddComponent<NewHardwareUpdatableStat>();
                s.ValueText = Build.Text("Value", s.transform);
                s.NormalMaterial = Engine.Art<Material>("text_normal");
                s.PlusMaterial = Engine.Art<Material>("text_plus");
                s.MinusMaterial = Engine.Art<Material>("text_minus");
                return s;
            }
            d.RamStat = Stat("Ram");
            d.AttackStat = Stat("Attack");
            d.AttackPercentStat = Stat("AttackPercent");
            d.DefenseStat = Stat("Defense");
            d.DefensePercentStat = Stat("DefensePercent");
            d.MagicAttackStat = Stat("MagicAttack");
            d.MagicDefenseStat = Stat("MagicDefense");
            d.MagicDefensePercentStat = Stat("MagicDefensePercent");
            // These two start as empty containers, with no entries built here.
            d.AbilityList = Build.Ui("Abilities", d.transform);
            d.StatusEffectList = Build.Ui("StatusEffects", d.transform);
            return d;
        }

        /// <summary>A black bar along the top (or bottom) edge, just outside the screen until a cutscene slides it in.</summary>
        private static RectTransform Bar(string name, Transform parent, float edge)
        {
            // A null sprite with a black colour makes a solid black rectangle.
            var bar = (RectTransform)Build.Image(name, parent, null, Color.black).transform;
            (bar.anchorMin, bar.anchorMax, bar.pivot) = (new Vector2(0, edge), new Vector2(1, edge), new Vector2(0.5f, 1 - edge));
            // With edge 1, the anchors are (0,1) to (1,1) and the pivot is (0.5,0): the bar's
            // bottom lies on the top edge and its 48 units rise above it. With edge 0, the pivot
            // is (0.5,1), so the bar hangs below the bottom edge. A width of 0 with x anchors 0 to
            // 1 stretches it across the parent.
            bar.sizeDelta = new Vector2(0, 48);
            // A zero offset leaves the bar touching its edge from outside, so none of it is on
            // screen.
            bar.anchoredPosition = Vector2.zero;
            return bar;
        }

        private static Selectable Button(string name, Transform parent, string id, Object target, string method)
        {
            // The label starts empty and is set through Localised.
            var b = Build.Button(name, parent, "", target, method);
            b.gameObject.AddComponent<Animator>();
            // If the built button has no Text child, Localised receives null and fails on
            // text.gameObject.
            Localised(b.GetComponentInChildren<Text>(), id);
            return b;
        }

        /// <summary>A TextPic whose key names ([confirm]...) show the current device's icons, with a localised Gui string.</summary>
        internal static TextPic IconText(string name, Transform parent, string id)
        {
            var text = Build.Ui(name, parent).AddComponent<TextPic>();
            // These four key names are registered with no sprite. ReplaceTextPicSprites is given
            // the TextPic on the next line.
            foreach (var key in new[] { InputIconSet.ConfirmKey, InputIconSet.CancelKey, InputIconSet.StealthKey, InputIconSet.InventoryKey })
            {
                text.inspectorIconList.Add(new TextPic.IconName { name = key });
            }
            text.gameObject.AddComponent<ReplaceTextPicSprites>().TextPic = text;
            // The cast back to TextPic always holds, because Localised returns the very Text it
            // was given.
            return id == null ? text : (TextPic)Localised(text, id);
        }

        internal static Text Localised(Text text, string id)
        {
            // Every call adds a new behaviour, so localising the same text twice leaves two
            // components bound to it. The text is returned unchanged so calls can be chained.
            var l = text.gameObject.AddComponent<LocalisedStringBehaviour>();
            l.Text = text;
            l.LocalisedString = id;
            return text;
        }
    }
}
