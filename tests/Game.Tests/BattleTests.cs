/*
 * Runs the game end to end through a GameHost, with key presses, waits and reads of the host's
 * text picture of the screen (its "text:", "image:", "bar:", "scene:" and "selected:" lines) and
 * of the game's live objects. Each fight test starts a new development-build game, and Fight warps
 * it to the test map and starts a battle. FirstTurn then clears the tutorial, and Execute, Attack
 * and Taken step through turns and wait for their results. The player sheet and battle controller
 * are fetched from their singletons on each use, so reads and writes reach the current game. The
 * last test calls the level and stat formulas directly, with no game.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Code.Game;
using Code.Game.Battle;
using Code.Game.Battle.Actions;
using Code.Game.Battle.Actions.Software;
using Code.Game.Battle.Rewards;
using Code.Game.Battle.StatusEffects;
using Code.Game.Character;
using Code.Game.Session;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BattleTests
    {
        /// <summary>
        /// Fetched from the session on each use, so values set on it in a test (Health, Magic,
        /// BonusMoveMeter) change the running game's player.
        /// </summary>
        private static PlayerCharacter Player => SessionManager.Instance.SessionData.PlayerCharacterSheet;

        private static BattleController Battle => BattleController.Instance;

        /// <summary>
        /// With no walk the fight is the boss's, and the tests use enemy 0 as the brain and enemy 1
        /// as the arms.
        /// </summary>
        private static Actor Enemy(int i) => Battle.EnemyActors[i];

        /// <summary>A new game in a development build, warped (9) to the test map, where 8 starts the fight of
        /// the zone the player stands in: the boss where the player arrives, drones to the left, thugs to the right.</summary>
        private static GameHost Fight(string walk = null)
        {
            var game = Play.Start(debug: true);
            game.Do("Return", "wait 2.5", "Return", "wait 1", "Return", "wait 2", "9", "wait 4");
            // The walk holds the arrow key before two Returns, so the player stands in the side
            // zone before 8 starts its fight.
            if (walk != null) game.Do($"hold {walk} 90", "wait 0.3", "Return", "wait 0.3", "Return");
            game.Do("8");
            // Returns at the first tutorial page, so every caller starts from that same point.
            game.Until("text: Your turn timer fills");
            return game;
        }

        /// <summary>Through the two pages of the battle tutorial (and the boss's dialog) to the first turn's menu.</summary>
        private static string FirstTurn(GameHost game)
        {
            // Two Returns for the two tutorial pages; a boss fight needs one more after a wait,
            // for the boss's dialog that
            // BattleCutsceneFramesPlayTheirDialogWhenTheirConditionsHold reads.
            game.Do("wait 0.3", "Return", "wait 0.3", "Return");
            if (Battle.BattleHasBoss()) game.Do("wait 2", "Return");
            return game.Until("selected: Attack");
        }

        /// <summary>On the player's turn: Execute, the software at that place in the list, then the target at that
        /// place (the player comes first for software that may target its user); the screen as it starts.</summary>
        private static string Execute(GameHost game, int software, int target = 0)
        {
            // Execute is one DownArrow below Attack; each later DownArrow moves one row down the
            // software list and then the target list, so Execute(game, 2) runs the third software
            // on the first target.
            game.Until("selected: Attack");
            game.Do("DownArrow", "Return", "wait 0.2");
            for (int i = 0; i < software; i++) game.Run("DownArrow");
            game.Do("Return", "wait 0.3");
            for (int i = 0; i < target; i++) game.Run("DownArrow");
            return game.Do("Return", "wait 0.1", "screen");
        }

        private static void Attack(GameHost game)
        {
            game.Until("selected: Attack");
            // The first Return opens the target list on its first entry, and the second attacks
            // that target.
            game.Do("Return", "wait 0.2", "Return");
        }

        /// <summary>Runs the game until the actor's health changes: what it lost (less than 0 for a heal) and the screen then.</summary>
        private static (int taken, string screen) Taken(GameHost game, Actor actor)
        {
            // Polls in steps of 0.05 s, at most 200 of them (10 s of waiting). If health never
            // changes, taken is 0. A heal from 10 to 110 gives -100.
            var before = actor.CharacterSheet.Health;
            for (int i = 0; i < 200 && actor.CharacterSheet.Health == before; i++) game.Run("wait 0.05");
            return (before - actor.CharacterSheet.Health, game.Run("screen"));
        }

        /// <summary>
        /// The true argument includes inactive icons, so a hidden icon is found and reported as
        /// off; First throws if the actor has no icon of that type.
        /// </summary>
        private static bool Icon(Actor actor, StatusEffectType type) =>
            actor.StatusEffectIcons.GetComponentsInChildren<Code.Game.Gui.Widgets.Battle.StatusEffectIcon>(true).First(i => i.StatusEffectType == type).gameObject.activeSelf;

        /// <summary>
        /// For "bar: TimeSlider 0/65535" this parses 0, the number before the slash; with no match
        /// the group is empty and int.Parse throws.
        /// </summary>
        private static int Bar(string screen, string name) => int.Parse(Regex.Match(screen, $"bar: {name} (\\d+)/").Groups[1].Value);

        /// <summary>
        /// Lets the player survive long boss fights and afford any software.
        /// </summary>
        private static void Strong()
        {
            (Player.Health, Player.HealthMax, Player.Magic, Player.MagicMax) = (2000, 2000, 99, 99);
        }

        [Fact]
        public void TheEncounterStartsTheBattleWithItsEnemiesBackdropHpAndHardwareAndTheTutorialOnce()
        {
            var game = Fight("LeftArrow");
            var screen = game.Run("screen");
            Assert.Contains("scene: Battle (2)", screen);
            Assert.Contains("sprite: enemy_drone", screen);
            Assert.Contains("sprite: backdrop_docks_sky", screen);
            Assert.Contains("text: 335", screen);
            Assert.Contains("image: status_counterattack", screen);
            Assert.Contains("image: status_increasephysicaldefense", screen);
            Assert.Contains("audio: battle", screen);
            // An actor part with no sprite still wakes, with its status manager.
            Assert.NotNull(new GameObject("Part").AddComponent<Actor>().StatusManager);
            // The first tutorial page shows after a Return; after the second the panel is gone and
            // the flag is cleared, so the tutorial won't show again.
            Assert.Contains("text: Execute runs software", game.Do("wait 0.3", "Return", "wait 0.1", "screen"));
            game.Do("wait 0.3", "Return");
            Assert.DoesNotContain("tutorial_panel", game.Until("selected: Attack"));
            Assert.False(Player.ShowBattleTutorial);
        }

        [Fact]
        public void TimersFillAtTheirSpeedAndQueueTurnsWhileTheTurnOrderAndBarsFollow()
        {
            var game = Fight("LeftArrow");
            FirstTurn(game);
            // With 500 health the drone survives the attack, so the fight goes on to an empty
            // timer.
            Enemy(0).CharacterSheet.Health = 500;
            Attack(game);
            // TimeSlider at 0 shows the action emptied the player's turn timer; meanwhile the turn
            // order shows eight icons.
            var waiting = game.Until("bar: TimeSlider 0/65535");
            Assert.Equal(8, Regex.Matches(waiting, "image: turn_order_icon").Count);
            Assert.Contains("text: Drone", waiting);
            // Read 1.5 s in and again 0.5 s later; the second reading must be higher, so the timer
            // fills over time.
            var (t1, t2) = (Bar(game.Do("wait 1.5", "screen"), "TimeSlider"), Bar(game.Do("wait 0.5", "screen"), "TimeSlider"));
            Assert.True(0 < t1 && t1 < t2, $"{t1} {t2}");
            var menu = game.Until("selected: Attack");
            Assert.Contains("bar: TimeSlider 65535/65535", menu);
            Assert.Contains($"text: {Player.Health}", menu);
            // By the next menu the drone has hit the player and the bonus meter is above 0.
            Assert.True(Player.Health < Player.HealthMax && Bar(menu, "BonusMoveSlider") > 0);
        }

        [Fact]
        public void ExecuteListsTheSoftwareTheManaAllowsThenATargetRunsItAndSpendsTheMana()
        {
            var game = Fight("LeftArrow");
            FirstTurn(game);
            // With 6 magic Cybolt is listed disabled; Replace removes a disabled Static line, so
            // the check finds an enabled one.
            Player.Magic = 6;
            var list = game.Do("DownArrow", "Return", "wait 0.2", "screen");
            Assert.Contains("text: Cybolt (disabled)", list);
            Assert.Contains("text: Static", list.Replace("text: Static (disabled)", ""));
            Assert.Contains("selected: SoftwareButton(Clone) (Static)", list);
            // F backs out of the list to the menu, where Execute is selected.
            Assert.Contains("selected: Execute", game.Do("F", "wait 0.2", "screen"));
            // Port Scan lies past the unaffordable Hardwire and Shockwave.
            Assert.Contains("selected: SoftwareButton(Clone) (Port Scan)", game.Do("Return", "wait 0.2", "DownArrow", "DownArrow", "screen"));
            Assert.Contains("selected: EnemySelectButton(Clone) (Drone)", game.Do("Return", "wait 0.3", "screen"));
            Assert.Contains("selected: SoftwareButton(Clone) (Port Scan)", game.Do("F", "wait 0.3", "screen"));
            game.Do("Return", "wait 0.3", "Return");
            game.Until("Executing: Port Scan");
            // Magic falls from 6 to 4, so Port Scan costs 2.
            Assert.Equal(4, Player.Magic);
            Assert.Contains("text: 4", game.Until("bar: MagicSlider 4/55"));
        }
    
        [Fact]
        public void EverySoftwareActionReachesItsResultOnItsTargets()
        {
            var game = Fight();
            FirstTurn(game);
            Strong();
            var (brain, arms, player) = (Enemy(0), Enemy(1), Battle.PlayerActor);
            Execute(game, 2);
            // The number shown on screen equals the health the brain lost.
            var (hit, screen) = Taken(game, brain);
            Assert.True(hit > 0 && screen.Contains($"text: {hit}"), screen);
            Execute(game, 3);
            // Software 3 hurts the brain and also takes the arms below 250, so it reaches more
            // than one enemy.
            Assert.True(Taken(game, brain).taken > 0 && arms.CharacterSheet.Health < 250);
            // Each tuple gives the software's place, the target's place and the actor that must
            // lose health.
            foreach (var (software, target, actor) in new[] { (0, 1, arms), (4, 0, brain), (5, 0, arms) })
            {
                Execute(game, software, target);
                Assert.True(Taken(game, actor).taken > 0);
            }
            Execute(game, 6);
            // Software 6 shows a cyberware defence status and marks the brain as scanned.
            Assert.Contains("image: status_increasecyberwaredefense", game.Until("image: status_increasecyberwaredefense"));
            Assert.True(brain.Scanned);
            Execute(game, 7);
            game.Until("text: Att+");
            Assert.True(Icon(player, StatusEffectType.IncreaseAttack));
            Execute(game, 8);
            // The Defend icon shows during the enemies' turns and is gone by the player's next
            // menu.
            game.Await(() => Icon(player, StatusEffectType.Defend));
            game.Until("selected: Attack");
            Assert.False(Icon(player, StatusEffectType.Defend));
            Execute(game, 1);
            Assert.True(Taken(game, player).taken < 0);
            game.Until("selected: Attack");
            // The entry three below Attack caches the next turn; afterwards it is listed disabled,
            // and the cached turn comes within 4 s of the next Attack.
            game.Do("DownArrow", "DownArrow", "DownArrow", "Return");
            Assert.Contains("text: Cache (disabled)", game.Until("selected: Attack"));
            Assert.True(player.TurnTimer.NextTurnIsCached);
            Attack(game);
            var start = Time.time;
            game.Until("selected: Attack");
            Assert.True(Time.time - start < 4 && !player.TurnTimer.NextTurnIsCached);

            // The entry four below Attack is Install; RightArrow, E and the confirmations make
            // preset 2 active, as in the Install test, and its first software heals the player.
            game.Do("DownArrow", "DownArrow", "DownArrow", "DownArrow", "Return", "wait 0.3", "RightArrow", "E", "DownArrow", "Return", "wait 0.3", "Return");
            Execute(game, 0);
            Assert.True(Taken(game, player).taken < 0);
            game.Until("selected: Attack");
            game.Do("DownArrow", "Return", "wait 0.2", "DownArrow", "Return", "wait 0.3");
            // The player's VTimer increment is 2 here; after the 3 s wait the Overclock icon is
            // on.
            Assert.Equal(2, player.VTimer.IncrementMultiplier);
            game.Do("Return", "wait 3");
            Assert.True(Icon(player, StatusEffectType.Overclock));
            Execute(game, 2);
            // Once the brain shows Underclock, its VTimer increment is 0.5.
            game.Await(() => Icon(brain, StatusEffectType.Underclock));
            Assert.Equal(0.5f, brain.VTimer.IncrementMultiplier);
        }
    
        [Fact]
        public void JackWithAFullMeterShowsTheKeysAndHittingThemInTimeMultipliesTheDamage()
        {
            var game = Fight("LeftArrow");
            // With a full meter the menu shows Jack, and the entry two below Attack lists
            // Overdrive.
            Player.BonusMoveMeter = 255;
            Assert.Contains("text: Jack", FirstTurn(game));
            Assert.Contains("text: Overdrive", game.Do("DownArrow", "DownArrow", "Return", "wait 0.2", "screen"));
            game.Do("Return", "wait 0.3", "Return");
            // Each key is pressed 0.4 s after its prompt image shows: "LeftArrow" becomes "Left",
            // then "left", so it waits for key_left.
            foreach (var key in new[] { "D", "LeftArrow", "RightArrow" })
            {
                game.Until("image: key_" + (key == "D" ? "d" : key.Replace("Arrow", "").ToLowerInvariant()));
                game.Do("wait 0.4", key);
            }
            var (hit, _) = Taken(game, Enemy(0));
            Assert.True(Battle.BattleGuiManager.BonusMoveInputManager.BonusMoveSuccess);
            // Keys hit in time give exactly 40 damage and empty the meter.
            Assert.Equal(40, hit);
            Assert.Equal(0, Player.BonusMoveMeter);
        }

        [Fact]
        public void PatchUsesABattleItemOnThePlayerAndTakesItFromTheInventory()
        {
            var game = Fight("LeftArrow");
            FirstTurn(game);
            // At 10 health the patch's heal of 100 shows fully, so Taken reports -100.
            Player.Health = 10;
            var list = game.Do("DownArrow", "DownArrow", "Return", "wait 0.2", "screen");
            Assert.Contains("text: Health Patch", list);
            Assert.Contains("text: Data Patch", list);
            Assert.Contains("selected: ItemButton(Clone) (Health Patch)", list);
            game.Do("Return");
            var (healed, screen) = Taken(game, Battle.PlayerActor);
            Assert.Equal(-100, healed);
            Assert.Contains("text: 100", screen);
            // One Health Patch is left after the use.
            Assert.Equal(1, Player.Inventory.GetItemCounts().First(i => i.Item.Name == "Health Patch").Quantity);
        }

        [Fact]
        public void ABuffOrAnItemOnTwoTargetsActsOnceAndSoftwareWithNoActionClassPassesTheTurn()
        {
            var game = Fight("LeftArrow");
            FirstTurn(game);
            var (player, drone) = (Battle.PlayerActor, Enemy(0));
            var both = new System.Collections.Generic.List<Actor> { player, drone };
            // A bare BaseSoftware, with no action class of its own, gives an action that completes
            // at once.
            var blank = ActionFactory.CreateAction(drone, ScriptableObject.CreateInstance<Code.Game.Character.Equipment.Software.BaseSoftware>());
            blank.PerformAction(new System.Collections.Generic.List<Actor> { player });
            Assert.True(blank.Complete);
            var boost = player.GetComponents<BaseAction>().First(a => a.Software.SoftwareName == "Boost");
            // Boost on both targets puts Att+ on each, so the screen shows it twice.
            boost.PerformAction(both);
            game.Await(() => boost.Complete);
            Assert.Equal(2, Regex.Matches(game.Run("screen"), @"text: Att\+").Count);
            Player.Health = 10;
            // Built by hand so it can be given two targets.
            var patch = player.gameObject.AddComponent<UseItemAction>();
            (patch.Item, patch.Actor) = (Player.Inventory.GetItemCounts().First(i => i.Item.Name == "Health Patch").Item, player);
            patch.PerformAction(both);
            // The item action's component is gone once it finishes, which Unity's == null reports
            // as true; health is read only after that.
            game.Await(() => patch == null);
            // 10 + 100 = 110 and a single patch spent show the item acted once despite two
            // targets.
            Assert.Equal(110, Player.Health);
            Assert.Equal(1, Player.Inventory.GetItemCounts().First(i => i.Item.Name == "Health Patch").Quantity);
        }

        [Fact]
        public void InstallWithAChangedPresetSpendsTheTurnAndReloadsTheSoftwareWithoutOneReturnsToTheMenuAndDiscardingRestoresIt()
        {
            var game = Fight("LeftArrow");
            FirstTurn(game);
            // Install's panel opens on preset 1, with Cybolt listed.
            var panel = game.Do("DownArrow", "DownArrow", "DownArrow", "DownArrow", "Return", "wait 0.3", "screen");
            Assert.Contains("selected: Preset1 (Preset 1)", panel);
            Assert.Contains("text: Cybolt", panel);
            Assert.Contains("selected: Install", game.Do("F", "wait 0.3", "screen"));
            var order = Player.Deck.SoftwarePresets[0].SoftwareOrder;
            game.Do("Return", "wait 0.3", "Return", "wait 0.3", "R", "wait 0.1", "F", "wait 0.3", "RightArrow", "E", "F", "wait 0.3"); // sort preset 1, make preset 2 the active one, cancel
            // Cancelling with changes asks to discard them; confirming restores active index 0 and
            // preset 1's old order, checked together as one tuple.
            Assert.Contains("text: Discard the changes?", game.Run("screen"));
            Assert.Contains("selected: Install", game.Do("Return", "wait 0.3", "screen"));
            Assert.Equal((0, order), (Player.Deck.CurrentActivePresetIndex, Player.Deck.SoftwarePresets[0].SoftwareOrder));
            // The same path without the sort: switch to preset 2 and confirm.
            game.Do("Return", "wait 0.3", "RightArrow", "E", "DownArrow", "Return", "wait 0.3");
            Assert.Contains("text: Install the changes? It takes your turn.", game.Run("screen"));
            // TimeSlider back at 0 shows the install used the turn.
            Assert.Contains("bar: TimeSlider 0/65535", game.Do("Return", "wait 0.5", "screen"));
            Assert.Equal(1, Player.Deck.CurrentActivePresetIndex);
            game.Until("selected: Attack");
            Assert.Contains("selected: SoftwareButton(Clone) (Intravene)", game.Do("DownArrow", "Return", "wait 0.2", "screen"));
        }

        [Fact]
        public void TheBossesAiAttacksDoubleAttacksAndDefends()
        {
            var game = Fight();
            FirstTurn(game);
            Strong();
            var (brain, arms) = (Enemy(0), Enemy(1));
            // A rise in the brain's Vitality is how the test sees the boss defend.
            var vitality = brain.CharacterSheet.BaseStats.Vitality;
            var (attacked, doubled) = (false, false);
            // At most 12 rounds, ending early once an attack, a double attack and a defend have
            // all been seen.
            for (int i = 0; i < 12 && !(attacked && doubled && brain.CharacterSheet.BaseStats.Vitality > vitality); i++)
            {
                var (health, magic) = (Player.Health, arms.CharacterSheet.Magic);
                Attack(game);
                game.Until("selected: Attack");
                attacked |= Player.Health < health;
                // A double attack counts when the arms spend magic in the same round that the
                // player loses health.
                doubled |= arms.CharacterSheet.Magic < magic && Player.Health < health;
            }
            Assert.True(attacked && doubled && brain.CharacterSheet.BaseStats.Vitality > vitality);
        }

        [Fact]
        public void StatusEffectsShowTheirIconsChangeTheirNumbersAndExpire()
        {
            var game = Fight("LeftArrow");
            FirstTurn(game);
            var drone = Enemy(0);
            drone.CharacterSheet.Health = 500;
            Assert.Contains("image: status_decreaseelectroniwaredefense", game.Do("Return", "wait 0.3", "screen"));
            game.Do("Return");
            // Waits for the drone to hurt the player, then for the counter attack: either the
            // drone loses health or Miss shows.
            var zap = Taken(game, Battle.PlayerActor);
            Assert.True(zap.taken > 0, zap.screen);
            var health = drone.CharacterSheet.Health;
            game.Until("text: Counter attack!");
            game.Await(() => drone.CharacterSheet.Health < health || game.Run("screen").Contains("text: Miss"));
            // Software 8 puts Defend on the player until the player's next menu, as in the
            // software test.
            Execute(game, 8);
            game.Await(() => Icon(Battle.PlayerActor, StatusEffectType.Defend));
            game.Until("selected: Attack");
            Assert.False(Icon(Battle.PlayerActor, StatusEffectType.Defend));
        }

        [Fact]
        public void WinningShowsTheResultsAndLevelsUpThenReturnGoesBackToTheWorld()
        {
            var game = Fight("RightArrow");
            FirstTurn(game);
            var money = Player.Money;
            string results = "";
            // Until returns on whichever text shows first, so the loop attacks until the results
            // appear.
            while (!results.Contains("Intrusion repelled"))
            {
                Attack(game);
                results = game.Until("selected: Attack", "text: Intrusion repelled");
            }
            Assert.Contains("text: Kai Rowan", results);
            Assert.Contains("text: [D] Skip", results);
            var skipped = game.Do("Return", "wait 0.1", "screen");
            Assert.Contains("text: Continue", skipped);
            Assert.Contains("text: 2", skipped);
            Assert.Contains($"text: {StatLeveller.GetStatForLevel(StatNames.Strength, 2)}", skipped);
            Assert.Equal((2, 510, StatLeveller.GetHPForLevel(2)), (Player.BaseStats.Level, Player.BaseStats.Experience, Player.HealthMax));
            Assert.Equal(StatLeveller.GetStatForLevel(StatNames.Luck, 2), Player.BaseStats.Luck);
            // The fight's money reward lies between 80 and 89.
            Assert.InRange(Player.Money - money, 80, 89);
            Assert.Contains($"text: c{Player.Money}", skipped);
            // Return after the results loads the test map again.
            Assert.Contains("scene: test_all_enemies (6)", game.Do("Return", "wait 5", "screen"));
        }

        [Fact]
        public void InADevelopmentBuildSevenFillsThePlayersTimerAndFiveKillsEveryEnemyThenTheResultsCountStopsAtTheRewards()
        {
            var game = Fight("RightArrow");
            FirstTurn(game);
            Attack(game);
            game.Until("bar: TimeSlider 0/65535");
            // Key 7 fills the player's turn timer to one unit; at the next menu, 5 kills every
            // enemy.
            game.Run("7");
            Assert.Equal(Battle.PlayerActor.TurnTimer.UnitSize, Battle.PlayerActor.TurnTimer.TimerValue);
            game.Until("selected: Attack");
            game.Run("5");
            Assert.DoesNotContain("selected: Attack", game.Until("text: Intrusion repelled")); // the menu went with the kill, so Return can't open an empty target list
            // Two or more enemies, all dead.
            Assert.True(Battle.EnemyActors.Count > 1 && Battle.EnemyActors.All(e => e.IsDead()));
            var counted = game.Do("wait 4", "screen"); // the results count, not skipped, stops at what was received
            Assert.Equal(510, Player.BaseStats.Experience);
            Assert.Contains($"text: 2\ntext: 110/720\ntext: c{Player.Money}\n", counted);
        }

        private static GameHost Lose()
        {
            var game = Fight();
            FirstTurn(game);
            // Starts from 300 XP; the Continue test then expects 245, the penalty worked out in
            // the last test.
            Player.BaseStats.Experience = 300;
            while (!game.Until("selected: Attack", "text: Game Over").Contains("Game Over")) Attack(game);
            // Continue (Try again) is selected first, and one DownArrow reaches the option that
            // leads to the main menu.
            Assert.Contains("selected: Continue (Try again)", game.Run("screen"));
            return game;
        }

        [Fact]
        public void LosingShowsGameOverAndContinueReloadsWithFullHealthAndThePenalty()
        {
            var game = Lose();
            var world = game.Do("Return", "wait 3", "screen");
            Assert.Contains("scene: test_all_enemies (6)", world);
            Assert.DoesNotContain("Game Over", world);
            // Continue restores full health and leaves 245 XP.
            Assert.Equal((Player.HealthMax, 245), (Player.Health, Player.BaseStats.Experience));
        }

        [Fact]
        public void LosingThenBackGoesToTheMainMenu()
        {
            var game = Lose();
            Assert.Contains("scene: MainMenu (3)", game.Do("DownArrow", "Return", "wait 3", "screen"));
        }

        [Fact]
        public void BattleCutsceneFramesPlayTheirDialogWhenTheirConditionsHold()
        {
            var game = Fight();
            game.Do("wait 0.3", "Return", "wait 0.3", "Return");
            // The boss's dialog shows before any turn-order icon.
            var dialog = game.Until("text: INTRUDER. YOUR ACCESS ENDS HERE.");
            Assert.Contains("text: Arcology Brain", dialog);
            Assert.DoesNotContain("turn_order_icon", dialog);
            game.Do("wait 0.5", "Return");
            Assert.Contains("image: turn_order_icon", game.Until("selected: Attack"));
            // At 150 health one attack brings the brain to the frame whose condition shows the
            // arms dialog.
            Enemy(0).CharacterSheet.Health = 150;
            Attack(game);
            game.Until("text: DAMAGE CRITICAL. REROUTING POWER TO THE ARMS.");
        }
    
        [Fact]
        public void DamageIsAttackAndLevelAgainstDefenceTimesPowerWithCritsBonusAndTypeModifiers()
        {
            var game = Fight("LeftArrow");
            FirstTurn(game);
            var (player, drone) = (Battle.PlayerActor, Enemy(0));
            // Formula(11, 4, 1) = 22 * 96 / 100 * 1 = 21.12, truncated to 21.
            int Formula(int attack, int defence, float power) => (int)((attack + 1 * attack) * (100f - defence) / 100f * power);
            var physical = Formula(11, 4, 1);
            // Either 21, or 31 for a crit at 1.5 times.
            Assert.Contains(player.GetComponent<AttackAction>().GetDamage(drone), new[] { physical, (int)(physical * 1.5f) });
            // Static is Electroniware, which the drone's DecreaseElectroniwareDefense raises by a third (rarely a half).
            var electro = new[] { Formula(9, 4, 1.2f), 2 * Formula(9, 4, 1.2f) }.SelectMany(d => new[] { d + (int)System.Math.Round(d / 3.0), d + (int)System.Math.Round(d / 2.0) });
            var staticAction = player.GetComponents<BaseAction>().First(a => a.Software.SoftwareName == "Static");
            // Formula(9, 4, 1.2) = 18 * 0.96 * 1.2 = 20.7, so 20, or 40 doubled; adding a third or
            // a half gives 27, 30, 53 or 60.
            Assert.Contains(staticAction.GetMagicDamage(drone), electro);
            var bonus = Code.Game.Battle.Actions.ActionFactory.CreateAction(player, Player.BonusSoftware[0]);
            Battle.BattleGuiManager.BonusMoveInputManager.BonusMoveSuccess = true;
            // Formula(11, 4, 2.5) = 52.8, so 52; 52 * 1.7 = 88.4 gives 88.
            Assert.Equal((int)(Formula(11, 4, 2.5f) * 1.7f), bonus.GetDamage(drone));
            StatusEffectFactory.AddStatusEffectToActor(player, StatusEffectType.IncreaseAttack);
            game.Run("wait 0.1");
            Battle.BattleGuiManager.BonusMoveInputManager.BonusMoveSuccess = false;
            var boosted = Formula(11, 4, 2.5f);
            // 52 + round(52 / 6) = 52 + 9 = 61.
            Assert.Equal(boosted + (int)System.Math.Round(boosted / 6f), bonus.GetDamage(drone));
            // Att+ raises physical damage alone: Static on the player (no Electroniware defence) is as without it.
            Assert.Contains(staticAction.GetMagicDamage(player), new[] { Formula(9, 5, 1.2f), 2 * Formula(9, 5, 1.2f) });
        }

        [Fact]
        public void HitChanceAddsDexterityAndAttackPercentAgainstDefenceAndAMissShowsMiss()
        {
            var game = Fight("LeftArrow");
            FirstTurn(game);
            var (player, drone) = (Battle.PlayerActor, Enemy(0));
            var attack = player.GetComponent<AttackAction>();
            // Integer division makes 6 / 4 equal 1, so 1 + 90 + 1 - 5 = 87.
            Assert.Equal(6 / 4 + 90 + 6 / 4 - 5, attack.GetAttackPercent(drone));
            Assert.Equal(80, drone.Actions[0].GetAttackPercent(player));
            ((EnemyCharacter)drone.CharacterSheet).DefensePercent = 300;
            // With a defence percent of 300 the attack misses and the drone's health stays at 40.
            Attack(game);
            game.Until("text: Miss");
            Assert.Equal(40, drone.CharacterSheet.Health);
        }

        [Fact]
        public void StatusEffectsModifyDamageByTypeChangeTimersCounterAndExpire()
        {
            var game = Fight("LeftArrow");
            FirstTurn(game);
            var (player, drone) = (Battle.PlayerActor, Enemy(0));
            // The 0.1 s wait lets the added effects take hold before they are read.
            foreach (var type in new[] { StatusEffectType.Defend, StatusEffectType.Overclock, StatusEffectType.IncreaseElectroniwareDefense })
                StatusEffectFactory.AddStatusEffectToActor(player, type);
            StatusEffectFactory.AddStatusEffectToActor(drone, StatusEffectType.Underclock);
            StatusEffectFactory.AddStatusEffectToActor(drone, StatusEffectType.DecreasePhysicalDefense);
            game.Run("wait 0.1");
            var effects = player.GetComponents<BaseStatusEffect>();
            int Modifier(StatusEffectType type, StatusEffectApplicationType use, Code.Game.Character.Equipment.Software.SoftwareType kind) =>
                effects.First(e => e.StatusEffectType == type).GetDamageModifier(30, use, kind);
            // On 30 damage, Defend gives -10 or -15 (a third or a half) when defending and 0 when
            // attacking; the type defences change only their own software type.
            Assert.Contains(Modifier(StatusEffectType.Defend, StatusEffectApplicationType.Defending, 0), new[] { -10, -15 });
            Assert.Equal(0, Modifier(StatusEffectType.Defend, StatusEffectApplicationType.Attacking, 0));
            Assert.Contains(Modifier(StatusEffectType.IncreaseElectroniwareDefense, StatusEffectApplicationType.Defending, Code.Game.Character.Equipment.Software.SoftwareType.Electroniware), new[] { -10, -15 });
            Assert.Equal(0, Modifier(StatusEffectType.IncreaseElectroniwareDefense, StatusEffectApplicationType.Defending, 0));
            Assert.Contains(drone.GetComponent<SoftwareTypeDecreaseDefenseStatusEffect>().GetDamageModifier(30, StatusEffectApplicationType.Defending, Code.Game.Character.Equipment.Software.SoftwareType.Electroniware), new[] { 10, 15 });
            Assert.Contains(drone.GetComponents<BaseStatusEffect>().First(e => e.StatusEffectType == StatusEffectType.DecreasePhysicalDefense).GetDamageModifier(30, StatusEffectApplicationType.Defending, 0), new[] { 10, 15 });
            // Overclock sets the player's VTimer and CTimer multipliers to 2, and Underclock sets
            // the drone's VTimer to 0.5.
            Assert.Equal((2f, 2f, 0.5f), (player.VTimer.IncrementMultiplier, player.CTimer.IncrementMultiplier, drone.VTimer.IncrementMultiplier));
            Assert.True(Icon(player, StatusEffectType.Overclock) && Icon(drone, StatusEffectType.Underclock));

            var counter = player.GetComponent<CounterAttackStatusEffect>();
            counter.PostTurnAction(player, new System.Collections.Generic.List<Actor> { player });
            Assert.Equal(0, counter.UnitsDuration - 9999);
            // A finished turn-timer unit on the player removes Defend: its component and icon are
            // gone after the 0.1 s wait.
            player.RaiseLocalEvent(new Code.Events.EventTypes.Battle.BattleTimerUnitCompleteEvent(TimerType.TurnTimer, 1));
            game.Run("wait 0.1");
            Assert.Null(player.GetComponent<DefendStatusEffect>());
            Assert.False(Icon(player, StatusEffectType.Defend));
            // The player's row stays shown after an action, while no target is chosen.
            Attack(game);
            Assert.Contains("image: status_counterattack", game.Until("bar: TimeSlider 0/65535"));
        }

        [Fact]
        public void LevelsFollowTheXpCurveStatsFollowStatLevellerAndGameOverKeepsThreeQuartersOfTheProgress()
        {
            // 80 is the last total at level 0 and 400 the last at level 1.
            Assert.Equal((0, 1, 1, 2), (Leveller.GetPlayerLevelForTotalXP(80), Leveller.GetPlayerLevelForTotalXP(81), Leveller.GetPlayerLevelForTotalXP(400), Leveller.GetPlayerLevelForTotalXP(401)));
            Assert.Equal((375, 60, 12, 8), (StatLeveller.GetHPForLevel(2), StatLeveller.GetMPForLevel(2), StatLeveller.GetStatForLevel(StatNames.Strength, 2), StatLeveller.GetStatForLevel(StatNames.Luck, 2)));
            Assert.Equal((2, 3), (Leveller.GetSoftwareLevelForXP(1000), Leveller.GetSoftwareLevelForXP(5000)));
            var player = ScriptableObject.CreateInstance<PlayerCharacter>();
            player.BaseStats.Experience = 300;
            Leveller.ApplyGameOverPenalty(player);
            // 300 becomes 245: the 80 plus three quarters of the 220 above it.
            Assert.Equal(80 + 165, player.BaseStats.Experience);
        }
    }
}
