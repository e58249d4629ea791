using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using advertising;
using app;
using Engine;
using KitchenHost;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xmls;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>The daily bonus, chests and chief rewards, the fortune wheel and the lottery.</summary>
    public class BonusTests
    {
        private static IUIManager ui(TestGame game)
        {
            return game.host.container.Resolve<IUIManager>();
        }

        /// <summary>A new user who turned the tutorial off in the dev console: the start windows follow the start screen.</summary>
        private static TestGame newUserWithoutTutorial()
        {
            var game = new TestGame();
            game.run("click AgreementPopupView(Clone).closePressed");
            game.openDevConsole();
            game.run("click _tutorialToggle", "click DevConsoleView(Clone).setTutorialStatePressed", "click DevConsoleView(Clone).closePressed");
            return game;
        }

        /// <summary>The clock moving on by whole days: the saved dates the daily bonus reads (install, last take) move back.</summary>
        private static void daysPass(int days)
        {
            foreach (string key in new[] { AppConstants.INSTALL_TIME, "drt" })
                PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) - days * 86400);
        }

        private static string activeDay()
        {
            return GameHost.activeObjects().Where(go => go.name == "_dayActive")
                .Select(go => go.transform.parent.Find("_dayText").GetComponent<Text>().text).Single();
        }

        [Fact]
        public void DailyBonusIsTakenAndTheNextDayContinuesTheRow()
        {
            var game = newUserWithoutTutorial();
            game.run("click StartScreenView(Clone).StartGame");
            Assert.Equal("Day 1", activeDay());
            game.run("click DailyBonusView(Clone).receivePressed");
            Assert.Null(ui(game).findWindow(typeof(TDailyBonusWindow)));
            Assert.Equal(2300, Game.instance.user.gold);
            Assert.Equal(2300, LocalServer.instance.user.getGold());

            daysPass(1);
            game = new TestGame(game.dataPath);
            game.run("click StartScreenView(Clone).StartGame");
            Assert.Equal("Day 2", activeDay());
            game.run("click DailyBonusView(Clone).receivePressed");
            Assert.Equal(2450, Game.instance.user.gold);
            Assert.Equal(2450, LocalServer.instance.user.getGold());
        }

        [Theory]
        [InlineData(0, false, 2450)]
        [InlineData(3, true, 2550)]
        public void DailyBonusComesOnceADayAndAMissedDayRestartsTheRow(int days, bool shown, int savedGold)
        {
            var game = newUserWithoutTutorial();
            game.run("click StartScreenView(Clone).StartGame", "click DailyBonusView(Clone).receivePressed");
            daysPass(1);
            game = new TestGame(game.dataPath);
            game.run("click StartScreenView(Clone).StartGame", "click DailyBonusView(Clone).receivePressed");

            daysPass(days);
            game = new TestGame(game.dataPath);
            game.run("click StartScreenView(Clone).StartGame");

            Assert.Equal(shown, ui(game).findWindow(typeof(TDailyBonusWindow)) != null);
            // Days 1 and 2 paid 100 and 150 gold; after a missed day the server pays day 1 (100) again.
            Assert.Equal(savedGold, LocalServer.instance.user.getGold());
        }

        [Fact]
        public void AfterMissedDaysTheWindowShowsAndPaysTheDayTheServerPays()
        {
            var game = newUserWithoutTutorial();
            game.run("click StartScreenView(Clone).StartGame", "click DailyBonusView(Clone).receivePressed");
            daysPass(3);
            game = new TestGame(game.dataPath);
            game.run("click StartScreenView(Clone).StartGame");
            Assert.Equal("Day 1", activeDay());
            game.run("click DailyBonusView(Clone).receivePressed");
            Assert.Equal(2400, Game.instance.user.gold);

            // The next start shows what the server paid.
            game = new TestGame(game.dataPath);
            Assert.Equal(2400, Game.instance.user.gold);
        }

        /// <summary>
        /// Signed in, the game server keeps the daily row: it hands today's day over with the login,
        /// the window pays its online reward (day 1: 100 gold), and the server takes it once a day.
        /// </summary>
        [Fact]
        public void SignedInTheDailyBonusIsTheGameServersAndComesOnceADay()
        {
            var game = newUserWithoutTutorial();
            for (int start = 0; start < 2; start++)
            {
                if (start > 0)
                {
                    game = new TestGame(game.dataPath);
                    game.run("click AgreementPopupView(Clone).closePressed");
                }
                game.run("click StartScreenView(Clone).ToggleLogInLogOut", "wait 2", "click FBConnectDiscconectView(Clone).closePressed",
                    "click StartScreenView(Clone).StartGame");
                Assert.Equal(start == 0, ui(game).findWindow(typeof(TDailyBonusWindow)) != null);
                if (start == 0)
                {
                    Assert.Equal("Day 1", activeDay());
                    game.run("click DailyBonusView(Clone).receivePressed");
                    Assert.Equal(2300, Game.instance.user.gold);
                    Assert.Equal(2300, LocalServer.instance.user.getGold());
                }
            }
        }

        /// <summary>Spins the open wheel (its chance seeded, if given) and returns the log of the spin.</summary>
        private static string spinWheel(TestGame game, int? seed)
        {
            int before = game.log.Count;
            if (seed.HasValue)
                UnityEngine.Random.InitState(seed.Value);
            game.run("click FortuneWheelView(Clone).stopPressed", "wait 5");
            return string.Join("\n", game.log.Skip(before));
        }

        private static XmlNode prize(TestGame game, string log)
        {
            string sector = Regex.Match(log, @"getAngleByChance id= (\d)").Groups[1].Value;
            XmlNode prizes = game.host.container.Resolve<AdvertismentXmlWrapper>().getWheelRewardByAttempt(1);
            return prizes.ChildNodes.Cast<XmlNode>().Single(n => n.Attributes["id"].Value == sector);
        }

        private static string topPanel(TestGame game)
        {
            return string.Join(" ", Regex.Matches(game.screen(), "_(gold|money)CountText \"[0-9]+\"").Select(m => m.Value));
        }

        [Fact]
        public void FortuneWheelSpinsAfterTheAdvertAndGivesItsPrize()
        {
            // Level 2 is the lowest the lobby video is offered at.
            var game = TestGame.returning(r => TestGame.atLevel(r, 2, 3));
            Assert.Contains("_hzAdIcon", game.screen());
            int gold = Game.instance.user.gold, money = Game.instance.user.money;
            game.run("click _upPanel.hzAdIconPressed", "wait 1");
            Assert.NotNull(ui(game).findWindow(typeof(FortuneWheelPopupWindow)));

            XmlNode won = prize(game, spinWheel(game, null));
            Assert.Null(ui(game).findWindow(typeof(FortuneWheelPopupWindow)));
            game.run("click ChiefRewardPopupView(Clone).closePressed");
            int qty = int.Parse(won.Attributes["qty"].Value);
            bool inGold = won.Attributes["type"].Value == "gold";
            string paid = "_goldCountText \"" + (inGold ? gold + qty : gold) + "\" _moneyCountText \"" + (inGold ? money : money + qty) + "\"";
            Assert.Equal(paid, topPanel(game));

            game = new TestGame(game.dataPath);
            game.run("click AgreementPopupView(Clone).closePressed", "click StartScreenView(Clone).StartGame", "wait 2");
            Assert.Equal(paid, topPanel(game));
        }

        [Theory]
        [InlineData(14, "1")]
        public void FortuneWheelStopsOnTheSectorItsChanceChose(int seed, string sector)
        {
            var game = new TestGame();
            game.host.container.Resolve<AdsViewController>().showRaward("lobby_icon");
            game.run("wait 1");
            string log = spinWheel(game, seed);
            XmlNode chosen = prize(game, log);
            Assert.Equal(sector, chosen.Attributes["id"].Value);
            // The prize paid is the one of the sector the wheel stopped on.
            Assert.Contains("Reward = " + chosen.Attributes["type"].Value + " | " + chosen.Attributes["qty"].Value, log);
        }

        /// <summary>Wins the running level as the dev console's cheat does (three stars); the chef's happy clip ends.</summary>
        private static void winWithTheDevConsole(TestGame game)
        {
            game.openDevConsole();
            game.run("click DevConsoleView(Clone).winPressed", "wait 2", "click GirlView(Clone).OnEnterFrameHandler(happy_end)", "wait 3");
        }

        private const string ToTheFirstLevel = "click doors0/prefab(Clone).doorClicked";

        [Fact]
        public void WonLevelsFillTheChestAndOpenTheChiefsGift()
        {
            var game = newUserWithoutTutorial();
            game.run("click StartScreenView(Clone).StartGame", "click DailyBonusView(Clone).closePressed", "click FirstOfferView(Clone).closePressed",
                ToTheFirstLevel, "wait 8", "click StartLevelView(Clone).playPressed", "wait 3");
            // Levels 0, 1 and 2 with three stars each: six stars of levels 0..3 fill chest 0; level 2 opens chief 1's gift.
            for (int level = 0; level < 3; level++)
                winWithTheDevConsole(game);
            game.run("click pauseButton", "click PauseView(Clone).gotoMapPressed", "wait 3");
            Assert.Contains("_chestClosed", game.screen());
            int gold = LocalServer.instance.user.getGold();

            game.run("click TChestIcon.onChestClick", "click ChestOpenView(Clone).onChestClick(_availableChests0)", "click ChestOpenView(Clone).closePressed");
            Assert.Equal(gold + 200, LocalServer.instance.user.getGold());
            Assert.Equal(gold + 200, Game.instance.user.gold);
            Assert.Contains("_chestOpened", game.screen());
            // A chest is paid once: the server keeps it received.
            game.host.container.Resolve<Net.IServerFacade>().getChestReward(null, null, 0);
            Assert.Equal(gold + 200, LocalServer.instance.user.getGold());

            // The chef's clips end (their animation events): the bubble hides, the gift is thrown and opens.
            game.run("click chef1.OnClickHandler", "click chef1.OnEnterFrame(bubble_hide_complete)", "click chef1.OnEnterFrame(gift_throw_complete)",
                "wait 2", "click chef1.OnEnterFrame(gift_box_open_complete)");
            Assert.NotNull(ui(game).findWindow(typeof(ChiefRewardPopup)));
            int boosters = Game.instance.user.items.find(30202).count;
            game.run("click ChiefRewardPopupView(Clone).closePressed");
            Assert.Equal(gold + 300, LocalServer.instance.user.getGold());
            Assert.Equal(gold + 300, Game.instance.user.gold);
            Assert.Equal(boosters + 1, Game.instance.user.items.find(30202).count);
        }

        /// <summary>The level that opens chief 2's gift keeps chief 1's gift received: it is not paid again.</summary>
        [Fact]
        public void AReceivedChiefsGiftStaysReceivedWhenTheNextOpens()
        {
            var game = TestGame.returning(r =>
            {
                TestGame.atLevel(r, 6, 3);
                r["p"]["b"] = 0;
                r["u"]["ul"] = LitJson.JsonMapper.ToObject("[{\"1\":[1,1,1]}]");
                r["p"]["ch"] = LitJson.JsonMapper.ToObject("[{\"i\":1,\"s\":1}]");
            });
            // Level 6 is the second door of map 1.
            game.run("click _nextMapButton", "wait 2", "click doors1/prefab(Clone).doorClicked", "wait 8", "click StartLevelView(Clone).playPressed", "wait 3");
            winWithTheDevConsole(game);
            int gold = LocalServer.instance.user.getGold();

            game.host.container.Resolve<Net.IServerFacade>().getChiefReward(null, null, 1);

            Assert.Equal(gold, LocalServer.instance.user.getGold());
        }

        [Fact]
        public void FishOfHappyGuestsCompleteTheLotteryForItsExchange()
        {
            // A user at level 2 (levels 0 and 1 won) whose lottery holds four fish from earlier levels.
            var game = TestGame.returning(r =>
            {
                TestGame.atLevel(r, 2, 1);
                r["l"]["c"] = 4;
            });
            game.run(ToTheFirstLevel, "wait 8", "click StartLevelView(Clone).playPressed", "wait 1");
            Assert.Equal(4, Game.instance.user.lotteryModel.currentFish);

            // The corn cooked and served while the guest still has all five hearts.
            const string pot = "click pot_20001_20002_20003_20004_/clickReciever";
            game.run("click item4", pot, "wait 3", pot, "click GuestView(Clone).onClick", "wait 8");
            Assert.Equal(5, Game.instance.user.lotteryModel.currentFish);
            game.run("click pauseButton", "click PauseView(Clone).gotoMapPressed", "wait 3");

            Assert.NotNull(ui(game).findWindow(typeof(LotteryExchangeWindow)));
            Assert.Contains("_doneTF \"Done! Exchange your fish for a ticket\"", game.screen());
            Assert.Equal(5, ((SBaseUser)LocalServer.instance.user).getTokens());
            // The game server exchanges the fish for a ticket, and the ticket for a bank factor, which the chosen cell shows.
            game.run("click LotteryExchangeWindowView(Clone).onExchangeClick");
            Assert.Null(ui(game).findWindow(typeof(LotteryExchangeWindow)));
            Assert.NotNull(ui(game).findWindow(typeof(LotteryWindow)));
            // The ticket's coins animation ends (an animation event).
            float before = Game.instance.user.bankFactor;
            game.run("click _cells4.onCellClick", "click _ticket.clearAnimation");
            string factor = Regex.Match(game.screen(), @"_cells4\n\s+rewardPurple\n\s+rewardTF ""([0-9.]+)""").Groups[1].Value;
            Assert.Contains("_rewardTf \"" + factor + "\"", game.screen());
            // A drawn factor of 1 leaves the factor from before the ticket.
            Assert.Equal(float.Parse(factor) > 1 ? float.Parse(factor) : before, Game.instance.user.bankFactor);
            game.run("click LotteryWindowView(Clone).onTakeClick");
            Assert.Null(ui(game).findWindow(typeof(LotteryWindow)));
        }
    }
}
