// The software install panel (EquipTabContent) as the battle holds it, with no game menu: the player's
// stats, three preset selectables with Done and Cancel below them, the installed and available software
// lists, the RAM bar of 16 icons, the selected software's costs, description and XP, and the save and
// discard prompts, wired as in the inspector. The pause menu's equip tab is the same panel with the menu's
// player panel and prompts, a tutorial, and presets whose cancel leaves the tab, without Done, Cancel or prompts.
using Code.Game.Gui;
using Code.Game.Gui.Widgets;
using Code.Game.Gui.Widgets.GameMenu;
using Code.Utils;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// Builds one of two layouts of the software install panel, chosen by whether a game menu is
    /// passed in.
    /// </summary>
    internal static class EquipPanel
    {
        /// <summary>
        /// With menu null, the panel builds its own player panel and help container unless they are
        /// given, and adds Done, Cancel and the save and discard prompts; with a menu, it adds a
        /// tutorial and returns early, so the prompt fields stay unset.
        /// </summary>
        public static EquipTabContent Create(Transform parent, EventSystem events, GameMenuGuiManager menu = null, MenuPlayerPanel player = null, HelpTextContainer help = null)
        {
            var equip = Build.Image("EquipPanel", parent, "equip_panel").gameObject.AddComponent<EquipTabContent>();
            var t = equip.transform;
            (equip.EventSystem, equip.GameMenuGuiManager) = (events, menu);
            // Without a supplied player panel, one is built under the equip panel with name,
            // level, money, HP and MP texts.
            if (player == null)
            {
                player = Build.Ui("PlayerPanel", t).AddComponent<MenuPlayerPanel>();
                (player.PlayerName, player.Level, player.Money) = (Build.Text("Name", player.transform), Build.Text("Level", player.transform), Build.Text("Money", player.transform));
                (player.HealthText, player.MagicText) = (Build.Text("HP", player.transform), Build.Text("MP", player.transform));
            }
            equip.MenuPlayerPanel = player;

            var presets = Build.Ui("Presets", t);
            // Three presets: for i = 0 the object is named Preset1, its label is Preset 1 and its
            // PresetIndex is 0, so the index is always one below the shown number.
            for (int i = 0; i < 3; i++)
            {
                var b = BattlePrefabs.Entry("Preset" + (i + 1), presets.transform, "Preset " + (i + 1));
                var preset = b.gameObject.AddComponent<DeckPresetSelectable>();
                (preset.PresetIndex, preset.EquipTabContent) = (i, equip);
                preset.DeckPresetNormalController = BattlePrefabs.Controller("Button");
                preset.DeckPresetSelectedController = BattlePrefabs.Controller("PresetActive");
                Build.Trigger(b.gameObject, EventTriggerType.Select, equip, nameof(EquipTabContent.OnSelectPreset));
                Build.Trigger(b.gameObject, EventTriggerType.Submit, equip, nameof(EquipTabContent.OnSubmitPreset));
                // In the battle layout, cancel on a preset calls the same method as the Cancel
                // button; in the menu layout it calls OnCancelPressed instead.
                Build.Trigger(b.gameObject, EventTriggerType.Cancel, equip, menu != null ? nameof(EquipTabContent.OnCancelPressed) : nameof(EquipTabContent.OnCancelInstallingSoftware));
                equip.DeckPresetSelectables.Add(preset);
            }
            // The first preset is the target Done and Cancel move up to and the point where the
            // preset line ends; the loop above always adds three, so index 0 exists.
            var first = equip.DeckPresetSelectables[0].GetComponent<Selectable>();
            if (menu == null)
            {
                var buttons = Build.Ui("Buttons", t);
                equip.DoneButton = Choice("Done", buttons.transform, equip, nameof(EquipTabContent.OnShowSaveExitMenu));
                equip.CancelButton = Choice("Cancel", buttons.transform, equip, nameof(EquipTabContent.OnCancelInstallingSoftware));
                // With explicit navigation, up from Done or Cancel goes to the first preset, and
                // left or right swaps between the two; no down target is set, so down does not
                // move.
                equip.DoneButton.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = first, selectOnRight = equip.CancelButton };
                equip.CancelButton.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = first, selectOnLeft = equip.DoneButton };
            }

            equip.CurrentSoftwareListContent = Build.Ui("Installed", t);
            equip.AvailableSoftwareListContent = Build.Ui("Available", t);
            // Side by side right of the menu's options, installed on the left, so arrows move between them.
            ((RectTransform)equip.CurrentSoftwareListContent.transform).anchoredPosition = new Vector2(100, 0);
            ((RectTransform)equip.AvailableSoftwareListContent.transform).anchoredPosition = new Vector2(400, 0);
            // The installed and available lists use the same SoftwareListItem prefab.
            equip.CurrentSoftwareListItemPrefab = equip.AvailableSoftwareListItemPrefab = Engine.GetPrefab("SoftwareListItem");
            // The line runs from the installed list's top centre to the first preset's bottom
            // centre; its canvas is the nearest one found from parent upward.
            var joiner = equip.PresetLineUiJoiner = Build.Ui("PresetLine", t).AddComponent<LineUiJoiner>();
            joiner.Canvas = parent.GetComponentInParent<Canvas>();
            joiner.UiLineRenderer = joiner.gameObject.AddComponent<UILineRenderer>();
            (joiner.FromRectTransform, joiner.ToRectTransform) = ((RectTransform)equip.CurrentSoftwareListContent.transform, (RectTransform)first.transform);
            (joiner.FromRectPivot, joiner.ToRectPivot) = (RectPivot.TopCenter, RectPivot.BottomCenter);

            equip.RamUsageContainer = Build.Ui("Ram", t);
            // Sixteen RAM icons, each with five images as children, one per state: used, free,
            // new, old and unavailable.
            for (int i = 0; i < 16; i++)
            {
                var icon = Build.Ui("RamIcon", equip.RamUsageContainer.transform).AddComponent<RamUsageIcon>();
                (icon.EnabledImage, icon.DisabledImage, icon.NewImage, icon.OldImage, icon.Unavailable) = (Ram("ram_used", icon), Ram("ram_free", icon),
                    Ram("ram_new", icon), Ram("ram_old", icon), Ram("ram_unavailable", icon));
            }
            equip.SoftwareRamCost = Build.Text("RamCost", t);
            equip.SoftwareManaCost = Build.Text("ManaCost", t);
            equip.SoftwareDescription = Build.Text("Description", t);
            // The XP widget gets its level text, XP text and slider as its own children.
            var xp = equip.EquipSoftwareXp = Build.Ui("SoftwareXp", t).AddComponent<EquipSoftwareXp>();
            (xp.LevelText, xp.XpText, xp.XpSlider) = (Build.Text("Level", xp.transform), Build.Text("XP", xp.transform), Build.Ui("XPSlider", xp.transform).AddComponent<Slider>());
            // A help container passed in is reused; otherwise the panel builds its own.
            equip.HelpTextContainer = help ?? Build.Ui("Help", t).AddComponent<HelpTextContainer>();
            // The menu layout ends here, so Done, Cancel and both prompts are never built in it.
            if (menu != null)
            {
                equip.GuiTutorial = PauseMenu.Tutorial(t, "Software presets are the sets of software you take into a battle. Pick one to edit it.",
                    "Each software takes RAM: install what fits in the RAM left. E makes a preset the active one.");
                return equip;
            }

            // This is the save prompt that Done leads to through OnShowSaveExitMenu; its Yes and
            // No buttons are its children, so hiding the prompt hides them too.
            equip.SaveExitMenu = Build.Text("SaveExitMenu", t, "Install the changes? It takes your turn.", false).gameObject;
            equip.SaveExitInitialSelected = Choice("Yes", equip.SaveExitMenu.transform, equip, nameof(EquipTabContent.FinishedInstallingSoftware));
            equip.SaveExitNoSelectable = Choice("No", equip.SaveExitMenu.transform, equip, nameof(EquipTabContent.OnCancelSaveExitMenu));
            equip.CancelExitMenu = Build.Text("CancelExitMenu", t, "Discard the changes?", false).gameObject;
            equip.CancelExitInitialSelected = Choice("Yes", equip.CancelExitMenu.transform, equip, nameof(EquipTabContent.OnConfirmDiscardChanges));
            equip.CancelExitNoSelectable = Choice("No", equip.CancelExitMenu.transform, equip, nameof(EquipTabContent.OnCancelDiscardChanges));
            return equip;
        }

        // A button whose submit calls the method (with the event data where it takes it), as set in the inspector.
        private static Selectable Choice(string label, Transform parent, Object target, string method)
        {
            // The label doubles as the object name, so the two Yes buttons are both named Yes and
            // differ only by their prompt parent.
            var b = BattlePrefabs.Entry(label, parent, label);
            Build.Trigger(b.gameObject, EventTriggerType.Submit, target, method);
            return b;
        }

        /// <summary>
        /// Each image is named after its sprite and parented under the icon it belongs to.
        /// </summary>
        private static GameObject Ram(string sprite, RamUsageIcon icon) => Build.Image(sprite, icon.transform, sprite, null, false).gameObject;
    }
}
