/*
 * Opens the in-game menu on the docks with R and works through each tab, checking the screen dump
 * and the player's live data. Player and Deck read the current session's character, so values the
 * tests set by hand show up when the menu redraws. OpenMenu, Enter and Equip chain key sequences
 * to reach a tab. Count counts exact screen lines, which is how the RAM bar's icons are tallied.
 * Preset lists a stored preset's software by name, which shows whether a menu edit reached the
 * deck.
 */
using System.Linq;
using System.Threading;
using Code.Game;
using Code.Game.Character;
using Code.Game.Character.Equipment;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Session;
using Host;
using Xunit;

namespace Game.Tests
{
    public class PauseMenuTests
    {
        private static PlayerCharacter Player => SessionManager.Instance.SessionData.PlayerCharacterSheet;

        private static Deck Deck => Player.Deck;

        /// <summary>
        /// Converts the preset's stored GUIDs back into software and then into names, in the order
        /// the deck returns them.
        /// </summary>
        private static string[] Preset(int index) => Deck.GetSoftwareForPresetList(Deck.SoftwarePresets[index].SoftwareGuids).Select(s => s.SoftwareName).ToArray();

        /// <summary>A new game on the docks and R: the menu on its player tab.</summary>
        private static GameHost OpenMenu()
        {
            var game = Play.Start();
            // Splash, title, instructions and start lead to the docks. The two second wait lets
            // gameplay begin so that R opens the menu.
            game.Do("Return", "wait 2.5", "Return", "wait 1", "Return", "wait 2", "R", "wait 0.3");
            return game;
        }

        /// <summary>Down the option list to the option and into its tab.</summary>
        private static string Enter(GameHost game, int option)
        {
            // Enter(game, 0) enters the first option. Options that are disabled seem to be
            // skipped, as the Options test shows.
            for (int i = 0; i < option; i++) game.Do("DownArrow");
            return game.Do("wait 0.3", "Return", "wait 0.5", "screen");
        }

        /// <summary>Into the equip tab and through its two tutorial pages to the active preset.</summary>
        private static string Equip(GameHost game) => game.Do("Return", "wait 0.3", "Return", "wait 0.3", "Return", "wait 0.5", "screen");

        [Fact]
        public void RInGameplayOpensTheMenuOnThePlayerTabAndFClosesIt()
        {
            var game = Play.Start();
            game.Do("Return", "wait 2.5", "Return", "wait 1", "Return", "wait 2");
            var menu = game.Do("R", "screen");
            Assert.Contains("audio: sfx_menu_open", menu);
            Assert.DoesNotContain("<key_r> Menu", menu);
            // The list is checked as one block, so the order of all seven options and the disabled
            // Objectives entry are both asserted.
            Assert.Contains("text: Equip\ntext: Hardware\ntext: Items\ntext: Execute\ntext: Jack Moves\ntext: Objectives (disabled)\ntext: Options\n", menu);
            Assert.Contains("selected: Equip", game.Do("wait 0.1", "screen"));
            Assert.Equal(WorldState.Inventory, WorldController.Instance.WorldState);

            var closed = game.Do("F", "wait 0.3", "screen");
            Assert.DoesNotContain("text: Equip", closed);
            Assert.Contains("text: <key_r> Menu", closed);
            Assert.Equal(WorldState.Gameplay, WorldController.Instance.WorldState);
        }

        [Fact]
        public void ThePlayerTabShowsTheStatsBarsRunningPlayTimeAndLocation()
        {
            var game = OpenMenu();
            Player.Health = 300;
            // The real-time sleep lets the play timer pass one second. Closing and reopening the
            // menu redraws the tab with the new health and time.
            Thread.Sleep(1100);
            var tab = game.Do("F", "wait 0.3", "R", "wait 0.1", "screen");
            // 300/335 reflects the health set above.
            Assert.Contains("text: Kai\ntext: LV\ntext: 1\ntext: c50\ntext: HP\ntext: 300/335\ntext: MP\ntext: 55/55\ntext: Bonus\ntext: XP\ntext: 20/320\n", tab);
            Assert.Contains("bar: HealthSlider 300/335\nbar: MagicSlider 55/55\nbar: BonusMoveSlider 0/255\nbar: XPSlider 20/320", tab);
            Assert.Contains("text: STR\ntext: 11\ntext: VIT\ntext: 5\ntext: SPR\ntext: 5\ntext: DEX\ntext: 6\ntext: MAG\ntext: 9\ntext: LCK\ntext: 7\n", tab);
            Assert.Matches("text: Play time\ntext: 00:00:0[1-9]\ntext: Location\ntext: The Docks", tab); // the play timer runs in real time
        }

        [Fact]
        public void TheEquipTabEditsAPresetSortsItSavesItIntoTheDeckAndSetsTheActivePreset()
        {
            var game = OpenMenu();
            Assert.Contains("text: Software presets are the sets of software", game.Do("Return", "wait 0.3", "screen"));
            Assert.Contains("text: Each software takes RAM", game.Do("Return", "wait 0.3", "screen"));
            Assert.Contains("selected: Preset1 (Preset 1)", game.Do("Return", "wait 0.5", "screen"));

            Assert.Contains("selected: SoftwareListItem(Clone) (Boost)", game.Do("Return", "wait 0.3", "screen"));
            // Boost is removed from the preset being edited, and UpArrow moves to Underclock. That
            // leaves 14 RAM in use and 2 marked for the candidate.
            var underclock = game.Do("Return", "wait 0.3", "UpArrow", "wait 0.3", "screen"); // Boost out
            Assert.Contains("selected: SoftwareListItem(Clone) (Underclock)", underclock);
            Assert.Equal((14, 2), (Count(underclock, "image: ram_used"), Count(underclock, "image: ram_new")));
            // R sorts the edited preset, which puts Firewall before Cybolt. Preset 0 in the deck
            // still holds Boost until the edit is saved.
            var sorted = game.Do("Return", "wait 0.3", "R", "wait 0.1", "screen");
            Assert.True(sorted.IndexOf("text: Firewall") < sorted.IndexOf("text: Cybolt"));
            Assert.Contains("Boost", Preset(0));

            // F saves the edit into the deck and returns to the preset row.
            Assert.Contains("selected: Preset1 (Preset 1)", game.Do("F", "wait 0.3", "screen"));
            var edited = new[] { "Firewall", "Port Scan", "Static", "Sweep", "Underclock", "Cybolt", "Hardwire", "Repair", "Shockwave" };
            Assert.Equal(edited, Preset(0));
            // RightArrow moves to the second preset and E makes it active, so the index becomes 1.
            game.Do("RightArrow", "wait 0.3", "E", "F", "wait 0.3");
            Assert.Equal(1, Deck.CurrentActivePresetIndex);
            Assert.Equal(edited, Preset(0)); // leaving the tab keeps the edit
            var again = Enter(game, 0);
            // Entering again lands on the active preset, and the tutorial is not shown a second
            // time.
            Assert.Contains("selected: Preset2 (Preset 2)", again);
            Assert.DoesNotContain("tutorial_panel", again);

            // The third preset starts empty, and Boost is added from the available list.
            game.Do("RightArrow", "wait 0.3", "Return", "wait 0.3", "Return", "wait 0.3"); // the empty preset: Boost in
            Assert.Contains("selected: SoftwareListItem(Clone) (Cybolt)", game.Do("RightArrow", "wait 0.3", "screen")); // back to the available list
            game.Do("Return", "wait 0.3", "F", "wait 0.3");
            // The order is Boost then Cybolt, the order in which they were added.
            Assert.Equal(new[] { "Boost", "Cybolt" }, Preset(2));
        }

        [Fact]
        public void SoftwareInstallsOnlyIntoTheRamLeftAndHardwareCannotLeaveAPresetOverItsRam()
        {
            var game = OpenMenu();
            // Extra hardware is added straight to the deck before the menu opens, so the hardware
            // tab lists it.
            Deck.AvailableHardware.Add(UnityEngine.Resources.Load<BaseHardware>("Data/Equipment/Hardware/CoolantLoop")); // the fixer's gift
            Enter(game, 1);
            // This puts the Coolant Loop in the second slot, keeping the Reflex Chip in the first.
            game.Do("Return", "wait 0.5", "DownArrow", "wait 0.1", "Return", "wait 0.3", "UpArrow", "wait 0.1", "Return", "wait 0.3", "F", "wait 0.3", "UpArrow");
            Assert.Equal(("Reflex Chip", "Coolant Loop"), (Deck.ExpansionSlots[0].BaseHardware.HardwareName, Deck.ExpansionSlots[1].BaseHardware.HardwareName));
            var ram = Equip(game);
            // 15 used and 1 free makes the deck's 16, with no unavailable icons.
            Assert.Equal((15, 1, 0), (Count(ram, "image: ram_used"), Count(ram, "image: ram_free"), Count(ram, "image: ram_unavailable"))); // the deck's 16
            game.Do("Return", "wait 0.3", "Return", "wait 0.3", "UpArrow", "wait 0.3", "Return", "wait 0.3"); // Boost out, Underclock (2 of 2 left) in
            game.Do("UpArrow", "UpArrow", "wait 0.3", "Return", "wait 0.3"); // Static out: 1 left
            // The debug sink is swapped to capture log output while the RAM bar overflows, then
            // restored right away.
            var (log, sink) = ("", UnityEngine.Debug.Sink);
            UnityEngine.Debug.Sink = m => log += m;
            var tooBig = game.Do("UpArrow", "UpArrow", "wait 0.5", "screen");
            UnityEngine.Debug.Sink = sink;
            Assert.DoesNotContain("Exception", log); // the RAM bar stops at its last icon
            Assert.Contains("selected: SoftwareListItem(Clone) (Overclock)", tooBig);
            // Overclock needs more than the one free unit, but only one ram_new icon is drawn.
            Assert.Equal((15, 1), (Count(tooBig, "image: ram_used"), Count(tooBig, "image: ram_new")));
            // Confirming software that does not fit plays the error sound, and the preset stays as
            // it is.
            Assert.Contains("audio: sfx_error", game.Do("Return", "wait 0.05", "screen"));
            game.Do("F", "wait 0.3");
            Assert.Equal(15, Deck.CurrentTotalRamCostForPresetList(Deck.SoftwarePresets[0].SoftwareGuids));
            Assert.Contains("Underclock", Preset(0));
            Assert.DoesNotContain("Overclock", Preset(0));

            // The equip tab opens again after the blocked install.
            Assert.Contains("selected: Preset1 (Preset 1)", game.Do("F", "wait 0.3", "Return", "wait 0.5", "screen")); // the tab opens again

            game.Do("F", "wait 0.3");
            (Deck.SoftwarePresets[1].SoftwareGuids, Deck.SoftwarePresets[0].SoftwareGuids) = (Deck.SoftwarePresets[0].SoftwareGuids, new System.Collections.Generic.List<string>());
            Enter(game, 1); // on the first slot: the Reflex Chip's 2 RAM
            var warning = game.Do("Return", "wait 0.3", "DownArrow", "wait 0.3", "Return", "wait 0.3", "screen");
            // Removing the Reflex Chip would leave preset 2 over its RAM, so a warning appears and
            // the slot keeps its chip.
            Assert.Contains("Preset 2 requires more RAM to be installed.", warning);
            Assert.Contains("selected: Ok (OK)", warning);
            Assert.Equal("Reflex Chip", Deck.ExpansionSlots[0].BaseHardware.HardwareName);
        }

        [Fact]
        public void TheHardwareTabPreviewsStatsAndSwapsTheHardwareInASlot()
        {
            var game = OpenMenu();
            Assert.Contains("text: Hardware goes in the expansion slots", Enter(game, 1));
            var slots = game.Do("Return", "wait 0.5", "DownArrow", "wait 0.1", "screen");
            Assert.Contains("text: Reflex Chip\ntext: Dermal Plating\ntext: Disabled (disabled)\n", slots);
            // The first value is the deck's RAM without the selected slot's hardware and the
            // second is with it.
            Assert.Contains("text: RAM\ntext: 15\ntext: 16\n", slots); // the deck without and with the selected slot's hardware
            Assert.Contains("image: status_increasephysicaldefense", slots);

            var list = game.Do("Return", "wait 0.3", "DownArrow", "wait 0.1", "screen");
            // Choosing None for slot 2 would drop the RAM from 16 to 15.
            Assert.Contains("text: Dermal Plating\ntext: None\ntext: RAM\ntext: 16\ntext: 15\n", list);
            Assert.Contains("selected: AvailableHardwareListItem(Clone) (None)", list);
            Assert.Contains("text: Empty\n", game.Do("Return", "wait 0.3", "screen"));
            // Confirming None empties the slot in the deck itself, not only on screen.
            Assert.Null(Deck.ExpansionSlots[1].BaseHardware);

            var back = game.Do("Return", "wait 0.3", "screen");
            Assert.Contains("selected: AvailableHardwareListItem(Clone) (Dermal Plating)", back);
            Assert.Contains("text: RAM\ntext: 15\ntext: 16\n", back);
            // R changes the hardware list's order to alphabetical.
            game.Do("R", "wait 0.1");
            Assert.Equal(HardwareOrder.Alphabetical, Deck.HardwareOrder);
            Assert.Contains("selected: Slot2 (Dermal Plating)", game.Do("Return", "wait 0.3", "screen"));
            // The id that is stored is the one the deck has for Dermal Plating, put back into slot
            // 2.
            Assert.Equal("a5cbf494-7884-5a17-b5c4-d3c9571d0d68", Deck.ExpansionSlots[1].HardwareId);
        }

        [Fact]
        public void ItemsRestoreHealthOrMagicOutsideBattleAndTheRestGiveTheErrorSound()
        {
            var game = OpenMenu();
            (Player.Health, Player.Magic) = (100, 10);
            var items = Enter(game, 2);
            Assert.Contains("text: Data Patch\ntext: 1\ntext: Health Patch\ntext: 2\ntext: Scrap Chip\ntext: 1\n", items);
            var used = game.Do("Return", "wait 0.5", "Return", "wait 0.5", "screen");
            Assert.Equal((200, 40), (Player.Health, Player.Magic));
            // The Data Patch's stack of one is used up and its row goes away.
            Assert.Contains("text: Health Patch\ntext: 1\ntext: Scrap Chip\ntext: 1\n", used);

            var error = game.Do("DownArrow", "wait 0.5", "Return", "wait 0.05", "screen");
            Assert.Contains("selected: ItemButton(Clone) (Scrap Chip)", error);
            Assert.Contains("audio: sfx_error", error);
            // Scrap Chip can't be used outside battle, so the inventory keeps its two entries.
            Assert.Equal(4 - 2, Player.Inventory.Items.Count);
        }

        [Fact]
        public void ExecuteRunsTheHealSoftwareOutsideBattleForItsMana()
        {
            var game = OpenMenu();
            Player.Health = 100;
            var list = Enter(game, 3);
            Assert.Contains("selected: SoftwareListItem(Clone) (Cybolt)", list);
            Assert.Contains("text: Repair\ntext: 8\n", list);
            game.Do("DownArrow", "wait 0.3", "Return", "wait 0.1");
            // Repair costs 8 magic and heals 34, so health goes from 100 to 134.
            Assert.Equal((134, 55 - 8), (Player.Health, Player.Magic));
            // The player tab shows the new values after the menu returns to it.
            Assert.Contains("text: 134/335\ntext: MP\ntext: 47/55", game.Do("F", "wait 0.3", "screen"));
        }

        [Fact]
        public void JackMovesListTheBonusSoftwareWithLevelXpAndDescription()
        {
            var tab = Enter(OpenMenu(), 4);
            Assert.Contains("selected: SoftwareListItem(Clone) (Overdrive)", tab);
            Assert.Contains("text: Jack move: press the keys shown, in time, for a critical hit.\ntext: LV\ntext: 1\ntext: XP\ntext: 0\n", tab);
        }

        [Fact]
        public void ObjectivesListPrimaryAndSecondaryInOrderShowTheSelectedOneAndOpenSecondaryOnceASideQuestComes()
        {
            var game = OpenMenu();
            // The same walk that the effect tests use brings the player to the plaza.
            game.Do("F", "wait 0.3", "hold RightArrow 90", "Return", "wait 3", "hold RightArrow 160", "Return", "wait 7", "Return", "wait 1"); // to the plaza
            game.Do("hold UpArrow 15", "Return", "wait 3", "Return", "wait 1.5", "Return", "wait 1", "Return", "wait 2"); // the fixer
            game.Do("R", "wait 0.3");
            // Objectives is enabled by now, so five presses reach it. Its Secondary tab stays
            // disabled until a side quest arrives.
            Assert.Contains("text: Secondary (disabled)", Enter(game, 5)); // no side quest yet
            game.Do("F", "wait 0.3", "F", "wait 0.3");
            // Opening the chest gives the keycard, which starts the side quest.
            game.Do("hold DownArrow 30", "Return", "wait 3", "Return", "wait 6", "R", "wait 0.3"); // the chest
            var primary = Enter(game, 5);
            Assert.Contains("text: Stop the drone by the fountain\ntext: Find the fixer in the plaza\n", primary);
            // The order is primary first: the open drone objective, then the finished fixer one
            // with the completed row image.
            Assert.Contains("image: objective_row\nimage: objective_row_complete\n", primary);

            var drone = game.Do("Return", "wait 0.3", "screen");
            Assert.Contains("text: Stop the drone by the fountain\ntext: A security drone guards the fountain. Stop it so the way east is clear.\ntext: Fixer\ntext: The Plaza\ntext: Incomplete\n", drone);
            // DownArrow selects the fixer objective, which shows as Complete.
            Assert.Contains("text: Complete\n", game.Do("DownArrow", "wait 0.3", "screen"));

            // RightArrow changes to the Secondary list, now enabled, and Return opens the keycard
            // quest.
            var secondary = game.Do("F", "wait 0.3", "RightArrow", "wait 0.3", "Return", "wait 0.3", "screen");
            Assert.Contains("text: Find the door the keycard opens\ntext: The chest in the plaza held a keycard. Some service door must take it.\ntext: Yourself\n", secondary);
        }

        [Fact]
        public void TheOptionsTabOpensAndFReturnsToTheOptionList()
        {
            var game = OpenMenu();
            // On a fresh game Objectives is disabled, so five presses go past it to Options.
            var options = Enter(game, 5);
            Assert.Contains("image: options_panel", options);
            Assert.DoesNotContain("text: Play time", options);
            var back = game.Do("F", "wait 0.3", "screen");
            Assert.Contains("text: Play time", back);
            Assert.DoesNotContain("options_panel", back);
            Assert.Contains("selected: Options", back);
            // Leaving the options panel with F goes back to the option list, and the world stays
            // in Inventory.
            Assert.Equal(WorldState.Inventory, WorldController.Instance.WorldState);
        }

        /// <summary>
        /// Only whole lines that match count. A line that merely contains the text does not.
        /// </summary>
        private static int Count(string screen, string line) => screen.Split('\n').Count(l => l == line);
    }
}
