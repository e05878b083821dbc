// The world shell's pause menu (GameMenuGuiManager), opened by the inventory key: the player panel every tab
// shows, the option list (each option a button whose submit shows its tab and whose cancel returns to the list),
// the player tab (stats, play time, location), the equip, hardware, items, execute, jack moves, objectives and
// options tabs with their fields, tutorials and list prefabs, and the prompts, wired as in the editor.
using Code.Game.Gui;
using Code.Game.Gui.Behaviours;
using Code.Game.Gui.Widgets.Battle;
using Code.Game.Gui.Widgets.GameMenu;
using Code.Game.Gui.Widgets.Tabs;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the pause menu under parent. One MenuPlayerPanel and one HelpTextContainer are made
    /// once and handed to every tab.
    /// </summary>
    internal static class PauseMenu
    {
        public static GameMenuGuiManager Create(Transform parent)
        {
            var menu = Build.Canvas("GameMenu", parent).gameObject.AddComponent<GameMenuGuiManager>();
            // The true argument includes inactive children, so the EventSystem is found even when
            // disabled. It must already exist under parent, or the field and the Equip panel get
            // null.
            var events = menu.EventSystem = parent.GetComponentInChildren<EventSystem>(true);
            var t = Build.Image("Panel", menu.transform, "menu_panel").transform;
            // The player panel, option list and help are built before any tab, because every tab
            // below is handed these same references.
            var player = PlayerPanel(t);
            menu.MenuOptions = Build.Ui("MenuOptions", t);
            var help = Help(t);

            // The player tab is set as PlayerContent and is never passed to Option, so it has no
            // button and is not in ContentItems.
            var playerTab = Tab<PlayerTabContent>("PlayerTab", t, menu);
            (playerTab.MenuPlayerPanel, playerTab.HelpTextContainer) = (player, help);
            var s = playerTab.transform;
            (playerTab.StrText, playerTab.VitText, playerTab.SprText) = (ShopUi.Labelled("Str", s, "STR"), ShopUi.Labelled("Vit", s, "VIT"), ShopUi.Labelled("Spr", s, "SPR"));
            (playerTab.DexText, playerTab.MagText, playerTab.LckText) = (ShopUi.Labelled("Dex", s, "DEX"), ShopUi.Labelled("Mag", s, "MAG"), ShopUi.Labelled("Lck", s, "LCK"));
            (playerTab.TimerText, playerTab.LocationText) = (ShopUi.Labelled("Time", s, "Play time"), ShopUi.Labelled("Location", s, "Location"));
            (playerTab.ExitMenu, playerTab.ControlsMenu) = (Build.Ui("ExitMenu", s, false), Build.Ui("ControlsMenu", s, false));
            // The Jack Moves and Objectives buttons are given to this tab further down, after
            // Option has made them.
            menu.PlayerContent = playerTab;

            // Each Option call appends both a button under MenuOptions and its content to
            // ContentItems, so the order of these calls sets the button order and keeps the two
            // lists index-aligned.
            Option(menu, "Equip", EquipPanel.Create(t, events, menu, player, help).gameObject);
            Option(menu, "Hardware", Hardware(t, menu, player, help).gameObject);
            Option(menu, "Items", Items(t, menu, player, help).gameObject);
            Option(menu, "Execute", Execute(t, menu, player, help).gameObject);
            playerTab.JackMovesMenuItem = Option(menu, "Jack Moves", JackMoves(t, menu, player, help).gameObject);
            playerTab.ObjectivesMenuItem = Option(menu, "Objectives", Objectives(t, menu, player, help).gameObject);
            // Options is made inline on its own options_panel image instead of through Tab, so it
            // gets no player panel or help and needs its manager set by hand.
            var options = Build.Image("OptionsTab", t, "options_panel").gameObject.AddComponent<OptionsTabContent>();
            options.GameMenuGuiManager = menu;
            Option(menu, "Options", options.gameObject);
            // The help prompts were created before the tabs; moving them to the last sibling makes
            // Unity UI draw them above every tab panel.
            help.transform.SetAsLastSibling();
            return menu;
        }

        /// <summary>A tutorial of one screen a page, which Action pages through.</summary>
        public static GuiTutorial Tutorial(Transform parent, params string[] pages)
        {
            // Pages become GuiTutorialItem texts in the order given, so the first argument is the
            // first screen.
            var tutorial = Build.Image("Tutorial", parent, "tutorial_panel").gameObject.AddComponent<GuiTutorial>();
            foreach (var page in pages) tutorial.TutorialScreens.Add(Build.Text("Page", tutorial.transform, page).gameObject.AddComponent<GuiTutorialItem>());
            return tutorial;
        }

        private static Button Option(GameMenuGuiManager menu, string label, GameObject content)
        {
            // Spaces are stripped only from the object name, so "Jack Moves" yields the object
            // "JackMoves" while the button still reads "Jack Moves".
            var b = BattlePrefabs.Entry(label.Replace(" ", ""), menu.MenuOptions.transform, label);
            // GameMenuOptionButton holds the tab this button opens.
            b.gameObject.AddComponent<GameMenuOptionButton>().Content = content;
            // Submit on the button shows option content and Cancel hides it, both handled by the
            // manager.
            Build.Trigger(b.gameObject, EventTriggerType.Submit, menu, nameof(GameMenuGuiManager.ShowOptionContent));
            Build.Trigger(b.gameObject, EventTriggerType.Cancel, menu, nameof(GameMenuGuiManager.HideOptionContent));
            menu.ContentItems.Add(content);
            return b;
        }

        /// <summary>
        /// Used by every tab except Options, which is built by hand.
        /// </summary>
        private static T Tab<T>(string name, Transform parent, GameMenuGuiManager menu) where T : TabContent
        {
            var tab = Build.Ui(name, parent).AddComponent<T>();
            tab.GameMenuGuiManager = menu;
            return tab;
        }

        // Name, level, money and the HP, MP, bonus and XP bars, each bar with the drain fill behind it.
        private static MenuPlayerPanel PlayerPanel(Transform parent)
        {
            // The bars from Bar here all pass drains, so each gets the secondary drain fill.
            var p = Build.Ui("PlayerPanel", parent).AddComponent<MenuPlayerPanel>();
            var t = p.transform;
            (p.PlayerName, p.Level, p.Money) = (Build.Text("Name", t), ShopUi.Labelled("Level", t, "LV"), Build.Text("Money", t));
            (p.HealthText, p.HealthSlider) = (ShopUi.Labelled("HP", t, "HP"), Bar("HealthSlider", t, true));
            (p.MagicText, p.MagicSlider) = (ShopUi.Labelled("MP", t, "MP"), Bar("MagicSlider", t, true));
            // The bonus label is a bare Text that no field holds, because the bonus has a bar but
            // no value text.
            Build.Text("BonusLabel", t, "Bonus");
            p.BonusMoveSlider = Bar("BonusMoveSlider", t, true);
            (p.XPText, p.XPSlider) = (ShopUi.Labelled("XP", t, "XP"), Bar("XPSlider", t, true));
            return p;
        }

        private static Slider Bar(string name, Transform parent, bool drains = false)
        {
            var slider = Build.Ui(name, parent).AddComponent<Slider>();
            // With navigation mode None, directional input never lands on the bar, so focus stays
            // on the buttons.
            slider.navigation = new Navigation { mode = Navigation.Mode.None };
            // Only with drains is a BattleSlider added and given the Drain image as its second
            // fill; the XP bar from Software passes nothing and gets neither.
            if (drains) slider.gameObject.AddComponent<BattleSlider>().SecondaryFill = Build.Image("Drain", slider.transform, "bar_drain");
            return slider;
        }

        // The prompts of the confirm, cancel, stealth and inventory keys.
        private static HelpTextContainer Help(Transform parent)
        {
            var help = Build.Ui("Help", parent).AddComponent<HelpTextContainer>();
            // The local function captures help, so every prompt is parented under the container.
            HelpText Prompt(string key)
            {
                var h = Build.Ui(key, help.transform).AddComponent<HelpText>();
                h.Text = Build.Text("Text", h.transform);
                return h;
            }
            (help.ConfirmHelpText, help.CancelHelpText, help.StealthHelpText, help.InventoryHelpText) = (Prompt("Confirm"), Prompt("Cancel"), Prompt("Stealth"), Prompt("Inventory"));
            return help;
        }

        // The expansion slots (the deck's slots past its amount show Disabled), the hardware list, the deck's stats with
        // the status effects the hardware brings, the RAM warning and the tutorial.
        private static HardwareTabContent Hardware(Transform parent, GameMenuGuiManager menu, MenuPlayerPanel player, HelpTextContainer help)
        {
            // The hardware tab gets the shared player panel and help like the other tabs.
            var tab = Tab<HardwareTabContent>("HardwareTab", parent, menu);
            (tab.MenuPlayerPanel, tab.HelpTextContainer) = (player, help);
            var t = tab.transform;
            var slots = Build.Ui("Slots", t);
            // Exactly three slots are made, named Slot1 to Slot3.
            for (int i = 0; i < 3; i++)
            {
                var b = BattlePrefabs.Entry("Slot" + (i + 1), slots.transform, "");
                Build.Trigger(b.gameObject, EventTriggerType.Select, tab, nameof(HardwareTabContent.OnSelectExpansionSlotSelectable));
                Build.Trigger(b.gameObject, EventTriggerType.Submit, tab, nameof(HardwareTabContent.OnSubmitExpansionSlotSelectable));
                Build.Trigger(b.gameObject, EventTriggerType.Cancel, tab, nameof(HardwareTabContent.OnCancelPressed));
                // Triggers are set on each entry before its ExpansionSlotSelectable is added; the
                // list is filled in loop order, so index i is the slot named Slot(i+1).
                tab.ExpansionSlotSelectables.Add(b.gameObject.AddComponent<ExpansionSlotSelectable>());
            }
            tab.AvailableHardwareListContent = Build.Ui("Available", t);
            // These are the same eight ShopUi.Stat rows, with the same labels, that the shop's
            // hardware effects panel uses.
            var s = Build.Ui("Stats", t).transform;
            (tab.RamStat, tab.AttackStat, tab.AttackPercentStat, tab.DefenseStat) = (ShopUi.Stat("Ram", s, "RAM"), ShopUi.Stat("Attack", s, "ATK"), ShopUi.Stat("AttackPercent", s, "ATK %"), ShopUi.Stat("Defense", s, "DEF"));
            (tab.DefensePercentStat, tab.MagicAttackStat, tab.MagicDefenseStat, tab.MagicDefensePercentStat) =
                (ShopUi.Stat("DefensePercent", s, "DEF %"), ShopUi.Stat("MagicAttack", s, "M.ATK"), ShopUi.Stat("MagicDefense", s, "M.DEF"), ShopUi.Stat("MagicDefensePercent", s, "M.DEF %"));
            tab.StatusEffectList = ShopUi.StatusIcons(t);
            // The warning's own OK entry is wired to the hardware tab, not to the warning.
            var warning = tab.RamWarning = Build.Image("RamWarning", t, "warning_panel").gameObject.AddComponent<RamWarning>();
            warning.Text = Build.Text("Text", warning.transform);
            warning.Selectable = BattlePrefabs.Entry("Ok", warning.transform, "OK");
            Build.Trigger(warning.Selectable.gameObject, EventTriggerType.Submit, tab, nameof(HardwareTabContent.OnSubmitRamWarning));
            // A one-page tutorial: a single string makes a single screen.
            tab.GuiTutorial = Tutorial(t, "Hardware goes in the expansion slots: it adds RAM and stats. Pick a slot to change its hardware.");
            // The factory builds the entry with no parent. Registering it under a name and
            // fetching it back gives the tab the engine's prefab rather than the factory's object.
            tab.AvailableHardwareListItemPrefab = Prefab("AvailableHardwareListItem", () =>
            {
                var b = BattlePrefabs.Entry("AvailableHardware", null, "");
                b.gameObject.AddComponent<AvailableHardwareSelectable>();
                return b.gameObject;
            });
            return tab;
        }

        private static ItemsTabContent Items(Transform parent, GameMenuGuiManager menu, MenuPlayerPanel player, HelpTextContainer help)
        {
            var tab = Tab<ItemsTabContent>("ItemsTab", parent, menu);
            (tab.MenuPlayerPanel, tab.HelpTextContainer) = (player, help);
            tab.ItemScrollPanelContent = Build.Ui("Items", tab.transform);
            // ItemButton is fetched by name only; nothing in this file registers it.
            tab.ItemListItemPrefab = Engine.GetPrefab("ItemButton");
            tab.Description = Build.Text("Description", tab.transform);
            return tab;
        }

        private static ExecuteTabContent Execute(Transform parent, GameMenuGuiManager menu, MenuPlayerPanel player, HelpTextContainer help)
        {
            var tab = Tab<ExecuteTabContent>("ExecuteTab", parent, menu);
            (tab.MenuPlayerPanel, tab.HelpTextContainer) = (player, help);
            (tab.SoftwareScrollPanelContent, tab.SoftwareListItemPrefab, tab.Description, tab.Level, tab.XpText, tab.XpSlider) = Software(tab.transform);
            (tab.RamText, tab.ManaText) = (ShopUi.Labelled("Ram", tab.transform, "RAM"), ShopUi.Labelled("Mana", tab.transform, "MP"));
            return tab;
        }

        private static JackMovesTabContent JackMoves(Transform parent, GameMenuGuiManager menu, MenuPlayerPanel player, HelpTextContainer help)
        {
            var tab = Tab<JackMovesTabContent>("JackMovesTab", parent, menu);
            (tab.MenuPlayerPanel, tab.HelpTextContainer) = (player, help);
            (tab.SoftwareScrollPanelContent, tab.SoftwareListItemPrefab, tab.Description, tab.Level, tab.XpText, tab.XpSlider) = Software(tab.transform);
            return tab;
        }

        // The software list and the selected software's description, level and XP.
        private static (GameObject, GameObject, Text, Text, Text, Slider) Software(Transform t) =>
            (Build.Ui("Software", t), Engine.GetPrefab("SoftwareListItem"), Build.Text("Description", t), ShopUi.Labelled("Level", t, "LV"), ShopUi.Labelled("XP", t, "XP"), Bar("XPSlider", t));

        // The Primary and Secondary buttons (select lists their objectives, submit enters the list), the list, and the
        // selected objective's title, text, giver, location and state.
        private static ObjectivesTabContent Objectives(Transform parent, GameMenuGuiManager menu, MenuPlayerPanel player, HelpTextContainer help)
        {
            var tab = Tab<ObjectivesTabContent>("ObjectivesTab", parent, menu);
            (tab.MenuPlayerPanel, tab.HelpTextContainer) = (player, help);
            var t = tab.transform;
            // The populate method is taken as a string, so one helper serves both Primary and
            // Secondary.
            Selectable View(string label, string populate)
            {
                var b = BattlePrefabs.Entry(label, t, label);
                Build.Trigger(b.gameObject, EventTriggerType.Select, tab, populate);
                // Both buttons submit into the same SelectFirstObjective and cancel into
                // OnCancelPressed.
                Build.Trigger(b.gameObject, EventTriggerType.Submit, tab, nameof(ObjectivesTabContent.SelectFirstObjective));
                Build.Trigger(b.gameObject, EventTriggerType.Cancel, tab, nameof(ObjectivesTabContent.OnCancelPressed));
                return b;
            }
            var primary = tab.PrimaryObjectivesSelectable = View("Primary", nameof(ObjectivesTabContent.PopulatePrimaryObjectives));
            var secondary = tab.SecondaryObjectivesSelectable = View("Secondary", nameof(ObjectivesTabContent.PopulateSecondaryObjectives));
            // Explicit mode with only one direction set: right from Primary reaches Secondary,
            // left from Secondary returns, and the other directions go nowhere.
            primary.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnRight = secondary };
            secondary.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnLeft = primary };
            tab.AvailableObjectiveListContent = Build.Ui("Objectives", t);
            (tab.DescriptionTitle, tab.Description) = (Build.Text("Title", t), Build.Text("Description", t));
            (tab.ObjectiveGiver, tab.ObjectiveGiverLocation, tab.CompleteText) = (Build.Text("Giver", t), Build.Text("Location", t), Build.Text("State", t));
            (tab.NormalMaterial, tab.HighlightMaterial) = (Engine.Art<Material>("text_normal"), Engine.Art<Material>("text_plus"));
            // Both prefabs come from the same builder and differ only in the row sprite, but they
            // need distinct names to be registered separately.
            tab.ObjectiveListItemPrefab = Prefab("ObjectiveListItem", () => Objective("objective_row"));
            tab.ObjectiveListItemCompletePrefab = Prefab("ObjectiveListItemComplete", () => Objective("objective_row_complete"));
            return tab;
        }

        /// <summary>
        /// Both variants name the object "ObjectiveListItem", whichever prefab name they are
        /// registered under.
        /// </summary>
        private static GameObject Objective(string sprite)
        {
            var row = Build.Image("ObjectiveListItem", null, sprite);
            row.gameObject.AddComponent<Button>();
            BattlePrefabs.Anim(row.gameObject, "Button");
            // The EventTrigger is added with no entries here.
            row.gameObject.AddComponent<EventTrigger>();
            row.gameObject.AddComponent<ObjectiveSelectable>();
            // The row's text carries a TruncatableText.
            Build.Text("Text", row.transform).gameObject.AddComponent<TruncatableText>();
            return row.gameObject;
        }

        private static GameObject Prefab(string name, System.Func<GameObject> build)
        {
            // Registers the factory under name, then fetches the prefab by that name.
            Engine.RegisterPrefab(name, build);
            return Engine.GetPrefab(name);
        }
    }
}
