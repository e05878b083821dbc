/*
 * Drives a new game to the docks' shop keeper and checks the shop's screens, purchases and money
 * through the host's screen dump. OpenShop replays a fixed key route and returns the screen just
 * after Return, so all four tests assume that route still ends at the shop keeper. Screen text is
 * matched as runs of consecutive lines, so the order of entries is part of each check. Purchases
 * are checked on screen and in the player sheet that Player reads from the current session.
 */
using System.Linq;
using Code.Game;
using Code.Game.Character;
using Code.Game.Character.Equipment.Software;
using Code.Game.Character.Items;
using Code.Game.Session;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Goes through SessionManager on each read, so it follows the current session.
        /// </summary>
        private static PlayerCharacter Player => SessionManager.Instance.SessionData.PlayerCharacterSheet;

        /// <summary>A new game, down from the start to the docks' shop keeper, and Return: the shop opens on its first category.</summary>
        private static (GameHost game, string screen) OpenShop()
        {
            var game = Play.Start();
            game.Do("Return", "wait 2.5", "Return", "wait 1", "Return", "wait 2", "hold DownArrow 40");
            return (game, game.Do("Return", "wait 0.2", "screen"));
        }

        [Fact]
        public void ReturnAtTheShopKeeperOpensTheShopAndFLeavesIt()
        {
            var (game, screen) = OpenShop();
            // The shop name comes first, then the money c50, then the two categories in order.
            Assert.Contains("text: Dockside Market\ntext: c50\ntext: Items\ntext: Upgrades\n", screen);
            Assert.Contains("selected: ShopCategoryOption(Clone) (Items)", screen);
            Assert.Equal(WorldState.Shop, WorldController.Instance.WorldState);

            var closed = game.Do("F", "wait 0.5", "screen");
            Assert.DoesNotContain("Dockside Market", closed);
            Assert.Contains("text: <key_r> Menu", closed);
            Assert.Equal(WorldState.Gameplay, WorldController.Instance.WorldState);
        }

        [Fact]
        public void CategoriesListTheirItemsWithCostsAndMarksAndItemsShowTheirInfo()
        {
            var (game, items) = OpenShop();
            // On opening, the Items entries are listed as name then cost, each marked disabled.
            Assert.Contains("text: Health Patch (disabled)\ntext: 4 (disabled)\ntext: Data Patch (disabled)\ntext: 15 (disabled)\n", items);

            var upgrades = game.Do("DownArrow", "wait 0.1", "screen");
            Assert.Contains("text: Reboot (disabled)\ntext: 20 (disabled)\ntext: Neural Link (disabled)\ntext: 900 (disabled)\n", upgrades);
            Assert.Contains("image: shop_row\nimage: icon_wetware\nimage: shop_row_disabled\n", upgrades); // the hardware is too dear

            var software = game.Do("Return", "wait 0.1", "screen");
            Assert.Contains("selected: ShopItemListItem(Clone) (Reboot)", software);
            Assert.Contains("text: Restart your systems to restore some health. Wetware.", software);

            // The RAM row shows the current size and that size plus one, read from the deck so the
            // check does not hard-code the start value.
            var ram = Player.Deck.RamSize(true);
            var hardware = game.Do("DownArrow", "screen");
            Assert.Contains($"text: RAM\ntext: {ram}\ntext: {ram + 1}\n", hardware);
            Assert.Contains("image: status_increasecyberwaredefense", hardware);

            // F steps back from the item list to the categories, with Upgrades still selected.
            var back = game.Do("F", "wait 0.1", "screen");
            Assert.Contains("selected: ShopCategoryOption(Clone) (Upgrades)", back);
            Assert.Contains("text: Neural Link (disabled)", back);
        }

        [Fact]
        public void BuyingChoosesAQuantityWithinTheMoneyAndTheOtherItemsFollowTheMoneyLeft()
        {
            var (game, _) = OpenShop();
            var patch = Resources.Load<BaseItem>("Data/Items/HealthPatch");
            // Counted before buying, so the check below allows for patches the player already has.
            var owned = Player.Inventory.GetItemCounts(patch).Quantity;
            game.Do("Return", "wait 0.1", "Return", "wait 0.1");
            // Two UpArrows reach 12 patches, which at 4 each cost 48 of the 50 money.
            Assert.Contains("text: 12\ntext: Cost\ntext: 48\ntext: Money left\ntext: 50\ntext: 2\n", game.Do("UpArrow", "UpArrow", "screen"));
            // A 13th would cost 52, more than 50, so the press plays the error sound.
            Assert.Contains("audio: sfx_error", game.Do("wait 0.2", "UpArrow", "screen"));
            // Two LeftArrows bring it down to 10, costing 40.
            Assert.Contains("text: 10\ntext: Cost\ntext: 40\n", game.Do("LeftArrow", "LeftArrow", "screen"));

            // Return opens the confirm step, and LeftArrow moves off the selected option before
            // the second Return buys.
            var bought = game.Do("Return", "wait 0.1", "LeftArrow", "Return", "wait 0.1", "screen");
            // 50 minus 40 leaves 10.
            Assert.Contains("text: c10\n", bought);
            // Data Patch at 15 now costs more than the 10 left, so its row turns disabled while
            // Health Patch stays enabled.
            Assert.Contains("image: shop_row\nimage: icon_health_patch\nimage: shop_row_disabled\nimage: icon_data_patch\n", bought);
            Assert.Equal((owned + 10, 10), (Player.Inventory.GetItemCounts(patch).Quantity, Player.Money));

            // Return on the Data Patch only plays the error sound, and no purchase panel opens.
            var tooDear = game.Do("wait 1", "DownArrow", "Return", "screen");
            Assert.Contains("audio: sfx_error", tooDear);
            Assert.DoesNotContain("purchase_panel", tooDear);
        }

        [Fact]
        public void ALimitedItemGoesStraightToConfirmAndIsBoughtOnce()
        {
            var (game, _) = OpenShop();
            // Return on Reboot goes straight to confirm, with Cancel selected and no quantity
            // arrows.
            var confirm = game.Do("DownArrow", "Return", "wait 0.1", "Return", "wait 0.1", "screen");
            Assert.Contains("selected: Cancel", confirm);
            Assert.DoesNotContain("arrow_left", confirm);

            var bought = game.Do("LeftArrow", "Return", "wait 1", "screen");
            // 50 minus Reboot's 20 leaves 30.
            Assert.Contains("text: c30\n", bought);
            Assert.Contains("image: shop_row_disabled\nimage: icon_wetware\n", bought);

            var again = game.Do("Return", "screen");
            Assert.Contains("audio: sfx_error", again);
            Assert.DoesNotContain("purchase_panel", again);
            var reboot = Resources.Load<BaseSoftware>("Data/Shops/Stock/Reboot");
            // Exactly one Reboot in the deck and 30 money left, so the second Return bought
            // nothing.
            Assert.Equal((1, 30), (Player.Deck.AvailableSoftware.Count(s => s.JmGuid == reboot.JmGuid), Player.Money));
        }
    }
}
