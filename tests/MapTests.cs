using System.Linq;
using app;
using Engine;
using LitJson;
using mapLib;
using UnityEngine;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>The main menu's map: floors, levels, the guard's blockpost, the episode unlock.</summary>
    public class MapTests
    {
        /// <summary>
        /// A returning user past the tutorial whose saved progress has reached the given level (the
        /// levels before it won), who accepts the agreement, presses play and closes the daily bonus.
        /// </summary>
        private static TestGame returningUser(int level, int post = -1, int keys = 0, int money = 0)
        {
            return TestGame.returning(r =>
            {
                TestGame.atLevel(r, level, 3);
                r["p"]["b"] = post;
                r["u"]["k"] = keys;
                r["u"]["m"] = money;
            });
        }

        private static bool isOpen<T>(TestGame game)
        {
            return game.host.container.Resolve<IUIManager>().findWindow(typeof(T)) != null;
        }

        [Fact]
        public void PlayLeadsToTheMapWhereTheOpenLevelStartsAndALockedOneDoesNot()
        {
            var game = returningUser(4);

            Assert.False(isOpen<TStartScreenWindow>(game));
            string screen = game.screen();
            Assert.Contains("_goldCountText \"" + Game.instance.user.gold + "\"", screen);
            Assert.Contains("_energyText \"50\"", screen);
            // The highest open level is 3 (the post blocks level 4); one level a floor.
            Assert.Contains("_floorNumber \"4\"", screen);
            game.run("click _downButton");
            Assert.Contains("_floorNumber \"3\"", game.screen());

            game.run("click doors4/prefab(Clone).doorClicked", "wait 3");
            Assert.False(isOpen<StartLevelWindow>(game));
            game.run("click doors3/prefab(Clone).doorClicked", "wait 3");
            Assert.True(isOpen<StartLevelWindow>(game));
        }

        [Fact]
        public void ANewUsersMapIsMap0WithTheFirstLevelOpenAndNoFurtherMap()
        {
            var game = new TestGame();
            var map = game.host.container.Resolve<TMapNavigator>().currentMap;

            Assert.True(isOpen<MainMenuWindow>(game));
            Assert.Equal(0, map.id);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, map.locations.ConvertAll(l => l.id));
            Assert.Equal(new[] { false, true, true, true, true }, map.locations.ConvertAll(l => l.isLocked));
            Assert.Equal(TLocation.OPEN_STATE, map.getLevel(0).doorState);
            game.run("click _nextMapButton", "click _upButton", "click _upButton");
            Assert.Equal(0, game.host.container.Resolve<TMapNavigator>().currentMapId);
            Assert.Contains("_floorNumber \"3\"", game.screen());
        }

        [Theory]
        [InlineData(10, true)]
        [InlineData(9, false)]
        public void TheGuardsPostOpensForItsPriceInKeys(int keys, bool opens)
        {
            var game = returningUser(4, keys: keys);
            var nav = game.host.container.Resolve<TMapNavigator>();
            Assert.True(nav.currentMap.getLevel(4).isLocked);

            game.run("click unlockButton");
            Assert.Contains("price \"10\"", game.screen());
            game.run("click StopBlockpostView(Clone).buyPressed");

            Assert.False(isOpen<TStopBlockpostWindow>(game));
            Assert.Equal(opens, isOpen<TOpenBlockpostWindow>(game));
            // Too few keys: the keys pack is offered instead.
            Assert.Equal(!opens, isOpen<BuyItemWindow>(game));
            Assert.Equal(opens ? 0 : keys, Game.instance.user.starKeys);
            Assert.Equal(opens, !nav.currentMap.getLevel(4).isLocked);
            if (!opens)
                return;
            // Next walks the player through the opened way to level 4.
            game.run("click _nextButton", "wait 5");
            Assert.True(isOpen<StartLevelWindow>(game));
        }

        [Theory]
        [InlineData(5)]
        [InlineData(4)]
        public void TheEndOfMap0OpensTheUnlockWindowWhoseLastSlotCostsMoney(int money)
        {
            var game = returningUser(5, post: 0, money: money);
            Assert.Equal(-1, Game.instance.user.unlockCount);

            game.run("click TMapView(Clone)/prefab(Clone)");
            Assert.True(isOpen<UnlockEpisodeWindow>(game));
            game.run("click friendSlots2.buyPosition");

            // Enough money unlocks map 1, shown with its first level open; too little opens the bank.
            var nav = game.host.container.Resolve<TMapNavigator>();
            Assert.Equal(money >= 5 ? 0 : -1, Game.instance.user.unlockCount);
            Assert.Equal(money >= 5 ? 1 : 0, nav.currentMapId);
            Assert.Equal(money >= 5, nav.currentMap.getLevel(5)?.doorState == TLocation.OPEN_STATE);
            Assert.Equal(money < 5, isOpen<UnlockEpisodeWindow>(game));
            Assert.Equal(money < 5, isOpen<TBank>(game));
            if (money < 5)
                return;
            // The map arrows step between the open maps, the player on map 1 only.
            int logged = game.log.Count;
            game.run("click _prevMapButton");
            Assert.Equal(0, nav.currentMapId);
            game.run("click _nextMapButton");
            Assert.Equal(1, nav.currentMapId);
            Assert.DoesNotContain(game.log.Skip(logged), l => l.Contains("Exception"));
        }
    }
}
