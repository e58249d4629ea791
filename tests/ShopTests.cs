/*
 * Checks the shop, item purchases and energy through whole game runs. Most tests start a returning
 * user whose saved JSON is edited before the game loads it: level, energy, gems, coins and the
 * time of the last energy point. After each action both the game's user (Game.instance.user) and
 * the local server's user (LocalServer.instance.user) are checked, so a purchase has to reach both
 * copies. Windows are looked up by type through the UI manager.
 */
using app;
using Engine;
using LitJson;
using UnityEngine;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>The kitchen shop and energy.</summary>
    public class ShopTests
    {
        /// <summary>
        /// Click target of the pot in the map's shop.
        /// </summary>
        private const string Pot = "pot_20001_20002_20003_20004_/clickReciever";

        /// <summary>
        /// A returning user at that level (the levels before won) with that energy, gems and coins,
        /// its last energy point that many seconds ago, on the map.
        /// </summary>
        private static TestGame user(int level, int energy = 50, int gems = 0, int coins = 2200, int energyAge = 0)
        {
            return TestGame.returning(r =>
            {
                TestGame.atLevel(r, level, 1);
                r["p"]["b"] = level > 3 ? 0 : -1;
                JsonData u = r["u"];
                u["e"] = energy;
                u["m"] = gems;
                u["g"] = coins;
                u["et"] = Server.LocalServer.instance.unixTime - energyAge;
            });
        }

        private static bool open<T>(TestGame game)
        {
            return game.host.container.Resolve<IUIManager>().findWindow(typeof(T)) != null;
        }

        private static int count(int itemId)
        {
            // Returns 0 when the user has no such item, so sums and equality checks also work
            // before a purchase.
            return Game.instance.user.items.getItem(itemId)?.count ?? 0;
        }

        [Fact]
        public void TheMapsShopUpgradesThePotForCoinsAndTheUpgradeIsKeptAfterARestart()
        {
            var game = new TestGame();
            game.run("click AgreementPopupView(Clone).closePressed", "click _shopButton", "wait 3");
            Assert.NotNull(shop.TNewShop.instance);
            // Pantry 20057 is on sale here; the gem test below buys it.
            Assert.Contains("pantry_20057_", game.screen());

            game.run("click " + Pot);
            Assert.True(open<TBuyInShop>(game));
            // The upgrade shows a 300-coin price and a level-3 lock text, and the buy below still
            // goes through.
            Assert.Contains("ItemButtonCost \"300\"", game.screen());
            Assert.Contains("ItemLockedText \"Available at level 3\"", game.screen());
            game.run("click _buyItems1/BuyButton", "wait 2");

            Assert.False(open<TBuyInShop>(game));
            // 1900 coins remain after the 300-coin upgrade. Item 20001 is now found with code
            // 20002.
            Assert.Equal(1900, Game.instance.user.gold);
            Assert.Equal(20002, Game.instance.user.items.find(20001).code);
            Assert.Contains("backShopButton [button]", game.screen());
            game.run("click backShopButton", "wait 3");
            Assert.True(open<MainMenuWindow>(game));

            // The restart rereads the saved data: gold stays 1900 and one 20002 item is owned.
            new TestGame(game.dataPath);
            Assert.Equal(1900, Game.instance.user.gold);
            Assert.Equal(1, count(20002));
        }

        [Fact]
        public void ALevelNeedingTheOvenSellsItFirstThenTheOvenBakesTheChosenShape()
        {
            var game = user(4);
            // At level 4 without the oven, pressing play first offers item 20021 in a buy window
            // priced at 500.
            game.run("click doors4/prefab(Clone).doorClicked", "wait 8", "click StartLevelView(Clone).playPressed", "wait 3");
            Assert.True(open<BuyItemWindow>(game));
            Assert.Contains("_costText \"500\"", game.screen());

            game.run("click BuyItemView(Clone).buyPressed", "wait 3");
            Assert.Equal(1, count(20021));
            Assert.Equal(1800, Game.instance.user.gold);
            // Energy falls from 50 to 45 because the level starts after the purchase.
            Assert.Equal(45, Game.instance.user.energy);

            game.run("click item29", "wait 3", "click oven_20021_/clickReciever", "wait 2");
            Assert.True(open<CookiesShapePopup>(game));
            // Picking the first shape starts the bake, and after 6 seconds a heartCookie object is
            // on screen.
            game.run("click _shapeItems1.itemPressed", "wait 6");
            Assert.Contains("heartCookie(Clone)", game.screen());
        }

        [Theory]
        [InlineData("pantry")]
        [InlineData("oven")]
        [InlineData("energy")]
        public void TooLittleCurrencyBuysNothingAndSendsToTheBank(string what)
        {
            // The oven case has 300 coins, short of the 500 price. The other two start at level 0
            // with 0 gems and 40 energy, so neither the pantry nor energy can be paid for.
            var game = what == "oven" ? user(4, coins: 300) : user(0, energy: 40);
            int gold = Game.instance.user.gold;
            if (what == "pantry")
                game.run("click _shopButton", "wait 3", "click pantry_20057_/clickReciever", "click BuyTrayView(Clone).buyPressed");
            if (what == "oven")
                game.run("click doors4/prefab(Clone).doorClicked", "wait 8", "click StartLevelView(Clone).playPressed", "wait 3", "click BuyItemView(Clone).buyPressed");
            if (what == "energy")
                game.run("click _upPanel.buyEnergyPressed", "click BuyEnergyView(Clone).buyEnergyPressed");

            Assert.True(open<TBank>(game));
            Assert.Equal(gold, Game.instance.user.gold);
            Assert.Equal(0, Game.instance.user.money);
            Assert.Equal(0, count(20057) + count(20021));
            // Only the oven case leaves its buy window open under the bank.
            Assert.Equal(what == "oven", open<BuyItemWindow>(game));
            // Energy is unchanged: 50 in the oven case, where the level never started, and 40 in
            // the others.
            Assert.Equal(what == "oven" ? 50 : 40, Game.instance.user.energy);
        }

        [Fact]
        public void TheThreeItemCarryIsBoughtForGems()
        {
            var game = user(0, gems: 10);
            game.run("click _shopButton", "wait 3", "click pantry_20057_/clickReciever", "click BuyTrayView(Clone).buyPressed", "wait 2");

            Assert.Equal(1, count(20057));
            Assert.Equal(0, Game.instance.user.money);
            Assert.Equal(0, Server.LocalServer.instance.user.getMoney());
            // The pantry took all 10 gems in both copies and is no longer on the shop's screen.
            Assert.DoesNotContain("pantry_20057_", game.screen());
        }

        [Fact]
        public void NewTechnicsToTheShopMarksTheNewDeviceUntilTheShopIsLeft()
        {
            var game = user(3);
            var items = Game.instance.gameXML.getItemsOfType("item").FindAll(x => utils.XmlDataAdapter.attrAsInt(x, "level") == 3);
            // Shows the window directly with the level-3 items. Its callback starts the shop only
            // for a SHOP result, which the toShopPressed click below gives.
            game.host.container.Resolve<IUIManager>().showWindow(typeof(NewTechnicsWindow), -1, (sender, result) =>
            {
                if (((NewTechnicsModel.Result)result).type == NewTechnicsModel.Result.SHOP)
                    Game.instance.startShop(2);
            }).setData(items);
            game.run("click NewTechnicsView(Clone).toShopPressed", "wait 4");

            Assert.Contains(game.log, l => l == "SHOP LEVEL: 3");
            // Item 20012 carries the new_item mark in the shop and sits in the static
            // NewTechnicsWindow.new_item list until backShopButton leaves the shop.
            Assert.Contains("upgradeItem(Clone)\n                  new_item", game.screen());
            Assert.Contains(NewTechnicsWindow.new_item, x => utils.XmlDataAdapter.attrAsInt(x, "id") == 20012);
            game.run("click backShopButton", "wait 3");
            Assert.DoesNotContain(NewTechnicsWindow.new_item, x => utils.XmlDataAdapter.attrAsInt(x, "id") == 20012);
        }

        [Fact]
        public void TooLittleEnergyToPlayOpensTheEnergyShopWhoseGemsFillItAndThePlayGoesOn()
        {
            var game = user(2, energy: 3, gems: 30);
            game.run("click doors2/prefab(Clone).doorClicked", "wait 8", "click StartLevelView(Clone).playPressed", "wait 1");
            Assert.True(open<TBuyEnergy>(game));
            // 3 energy needs 47 more to reach 50, priced at 24 gems. 30 minus 24 leaves the 6 gems
            // checked in both copies.
            Assert.Contains("buyEnergyQuantity \"+47\"", game.screen());
            Assert.Contains("buyPrice \"24\"", game.screen());

            game.run("click BuyEnergyView(Clone).buyEnergyPressed", "wait 1");
            Assert.False(open<TBuyEnergy>(game));
            Assert.Equal(50, Game.instance.user.energy);
            Assert.Equal(6, Game.instance.user.money);
            Assert.Equal(6, Server.LocalServer.instance.user.getMoney());

            // Play is pressed again and now starts the level, taking 5 energy (50 to 45).
            game.run("click StartLevelView(Clone).playPressed", "wait 3");
            Assert.True(open<MainGameWindow>(game));
            Assert.Equal(45, Game.instance.user.energy);
        }

        [Theory]
        [InlineData(48, 0)]
        [InlineData(40, 3600)]
        public void EnergyIsFreeWhereTheWindowShowsNoPrice(int energy, int unlimitedSeconds)
        {
            // No more than the item's count (2) missing, or unlimited energy running: the price shown is 0.
            var game = TestGame.returning(r =>
            {
                JsonData u = r["u"];
                u["e"] = energy;
                u["m"] = 5;
                u["et"] = Server.LocalServer.instance.unixTime;
                // u.ie is either 0 or a time that many seconds past the local server's clock.
                u["ie"] = unlimitedSeconds == 0 ? 0 : Server.LocalServer.instance.unixTime + unlimitedSeconds;
            });
            game.run("click _upPanel.buyEnergyPressed", "wait 1");
            Assert.Contains("buyPrice \"0\"", game.screen());

            // Buying at price 0 leaves the 5 gems untouched in both copies.
            game.run("click BuyEnergyView(Clone).buyEnergyPressed", "wait 1");
            Assert.Equal(5, Game.instance.user.money);
            Assert.Equal(5, Server.LocalServer.instance.user.getMoney());
        }

        [Theory]
        [InlineData(0, 40)]
        [InlineData(725, 42)]
        [InlineData(20000, 50)]
        public void TheEnergyTimerRefillsAPointEvery360Seconds(int energyAge, int energy)
        {
            // With one point every 360 seconds, an age of 725 gives two whole points (40 to 42).
            // 20000 seconds gives far more than the 10 missing, so energy caps at 50. An age of 0
            // adds nothing.
            var game = user(2, energy: 40, energyAge: energyAge);
            game.run("wait 2");

            Assert.Equal(energy, Game.instance.user.energy);
            Assert.Equal(energy, Server.LocalServer.instance.user.getEnergy());
            // The refill timer text shows only while energy is below 50.
            Assert.Equal(energy < 50, game.screen().Contains("_timerText \"0:0"));
        }
    }
}
