/*
 * Exercises the game's special offers: the start-up popups after the daily bonus, offers opened
 * from the energy shop and the offer button, the offline LocalServer's initOffer and buyOffer, the
 * beginner-offer check after a level, and the after-lose flow tied to action 1010. Tests that need
 * other timing or progress edit saved JSON in PlayerPrefs (the AI_KEY answer, the first-offer show
 * day, the benefit offer). They then start a new TestGame on the same dataPath, so the change is
 * read at start-up. Assertions check windows by type, fields in the screen dump, the log and the
 * server user's resources.
 */
using System;
using System.Linq;
using app;
using Engine;
using LitJson;
using Net;
using PopupManagers;
using Server;
using UnityEngine;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>
    /// The start-up popups, the offers their callers open, the offline server's offer
    /// executers and action 1010. Offer times are moved through the saved data.
    /// </summary>
    public class OffersTests
    {
        /// <summary>
        /// Taps the corners to reveal the dev button, toggles the tutorial in the developer
        /// console, applies it and closes the console, so StartGame leads on to the start-up popups
        /// used below.
        /// </summary>
        private static readonly string[] TutorialOff = TestGame.cornerTaps().Concat(new[]
        {
            "click devButton", "click _tutorialToggle",
            "click DevConsoleView(Clone).setTutorialStatePressed", "click DevConsoleView(Clone).closePressed"
        }).ToArray();

        private static Window window<T>(TestGame game)
        {
            return game.host.container.Resolve<IUIManager>().findWindow(typeof(T));
        }

        /// <summary>The offline server's saved answer, changed in place.</summary>
        private static void editSaved(Action<JsonData> edit)
        {
            // The saved answer's response member holds the user data edited below (p, u, aa and
            // ofl); it is parsed, changed through the callback and written back whole, so only
            // games started afterwards see the edit.
            JsonData ai = JsonMapper.ToObject(PlayerPrefs.GetString(LocalDataManager.AI_KEY));
            edit(ai["response"]);
            PlayerPrefs.SetString(LocalDataManager.AI_KEY, ai.ToJson());
        }

        [Fact]
        public void StartUpPopupsShowTheDailyBonusThenTheFirstOffers()
        {
            var game = new TestGame();
            game.run(TutorialOff);

            game.run("click StartScreenView(Clone).StartGame");

            // The daily bonus comes first; the first offer waits until the bonus is closed.
            Assert.NotNull(window<TDailyBonusWindow>(game));
            Assert.Null(window<FirstOfferPopup>(game));
            game.run("click DailyBonusView(Clone).closePressed");
            Assert.NotNull(window<FirstOfferPopup>(game));
            string screen = game.screen();
            Assert.Contains("_newOfferAmount \"212\"", screen);
            Assert.Contains("_newOfferAmount \"1200\"", screen);
            Assert.Contains("_oldOfferAmount \"1040\"", screen);

            // A buy reaches the billing stand-in, which answers unpaid.
            game.run("click _offerItems0", "wait 1");
            Assert.Null(window<FirstOfferPopup>(game));
            // The purchase comes back as cancelled by the user, so the result window reports no
            // success and the failure is logged with the offer's product id.
            Assert.False(((PurchaseResultModel)window<PurchaseResultWindow>(game).model).isSuccess);
            Assert.Contains("TRANSACTION_FAILED: productId=kitchen.offer1000, descr=UserCancelled", game.log);
        }

        [Fact]
        public void ClosedFirstOfferComesBackOnlyOnANewDay()
        {
            var first = new TestGame();
            first.run(TutorialOff);
            first.run("click StartScreenView(Clone).StartGame", "click DailyBonusView(Clone).closePressed", "click FirstOfferView(Clone).closePressed");

            var sameDay = new TestGame(first.dataPath);
            sameDay.run("click StartScreenView(Clone).StartGame");
            // Same day and same dataPath: the closed first offer is not shown again.
            Assert.Null(window<FirstOfferPopup>(sameDay));

            string day = PlayerPrefs.GetString("FIRST_OFFER_KEY_LAST_SHOW_DAY");
            // The show day is stored as a string of seconds; moving it back 24 * 60 * 60 = 86400
            // seconds makes the next start see a new day.
            PlayerPrefs.SetString("FIRST_OFFER_KEY_LAST_SHOW_DAY", (long.Parse(day) - 24 * 60 * 60).ToString());
            var nextDay = new TestGame(first.dataPath);
            nextDay.run("click StartScreenView(Clone).StartGame");
            Assert.NotNull(window<FirstOfferPopup>(nextDay));
        }

        [Fact]
        public void StartLevelOfferOpensAfterTheEnergyShopAndKeepsItsTime()
        {
            var game = new TestGame();

            game.run("click _upPanel.buyEnergyPressed", "click BuyEnergyView(Clone).closePressed");

            Assert.NotNull(window<TOfferForStartLvl>(game));
            // Action 1004's end time comes from the server user's active actions; it lies 290 to
            // 300 seconds after the server's unix time, so the screen timer reads 0:04 or 0:05
            // minutes.
            int end = (int)LocalServer.instance.user.getActiveActionData()["1004"]["time"];
            Assert.InRange(end - LocalServer.instance.unixTime, 290, 300);
            Assert.Matches("_timer \"0:0[45]:", game.screen());
            game.run("click StartLevelsOfferView(Clone).closePressed", "click _btOffer/_button");
            Assert.NotNull(window<TOfferForStartLvl>(game));
            // Reopened from the offer button, the offer keeps the same end time rather than
            // restarting its countdown.
            Assert.Equal(end, (int)LocalServer.instance.user.getActiveActionData()["1004"]["time"]);
        }

        [Fact]
        public void BeginnersKitShowsWhileItsTimeLasts()
        {
            var first = new TestGame();
            // What the server does when level 3, the kit's level_id_start, is passed.
            first.host.container.Resolve<IServerFacade>().initOffer(r => { }, null, "1008");

            var game = new TestGame(first.dataPath);
            Assert.Contains("_timer \"23:59:", game.screen());
            game.run("click _btOffer/_button");
            Assert.NotNull(window<TOfferBeginnersKit>(game));

            // An end time one second in the past makes the next start drop the kit, leaving no
            // offer button and no 1008 among the active actions.
            editSaved(r => r["aa"]["1008"]["time"] = LocalServer.instance.unixTime - 1);
            var later = new TestGame(first.dataPath);
            Assert.DoesNotContain("_btOffer", later.screen());
            Assert.False(LocalServer.instance.user.getActiveActionData().ContainsKey("1008"));
        }

        [Fact]
        public void BuyAgainOpensTheBankWithOfferThenTheAfterBankOffer()
        {
            var first = new TestGame();
            JsonData benefit = JsonMapper.ToObject(PlayerPrefs.GetString("next_benefit_offer"));
            // The benefit offer saved under next_benefit_offer gets the Active status in its s
            // field, and the server's ofl entry gets s 1011; the next start then shows the
            // buy-again offer as active.
            benefit["s"] = (int)Xmls.SpecialOffersWrapper.BenefitOfferStatus.Active;
            PlayerPrefs.SetString("next_benefit_offer", benefit.ToJson());
            editSaved(r => r["ofl"] = JsonMapper.ToObject("{\"s\":1011}"));

            var game = new TestGame(first.dataPath);

            Assert.True(TOfferBuyAgain.instance.active);
            // The buy-again timer reads under an hour; the gold bank then opens as the
            // bank-with-offer window with a +1000 bonus, and closing it opens the after-bank offer
            // at 40 with -66%.
            Assert.Contains("_timerTF \"00:59:", game.screen());
            game.run("click _upPanel.goldBankPressed");
            Assert.NotNull(window<TBankWithOffer>(game));
            Assert.Contains("bonus \"+1000\"", game.screen());
            game.run("click BankWithOfferView(Clone).closePressed");
            Assert.NotNull(window<TOfferAfterBank>(game));
            Assert.Contains("_offerPriceText \"40\"", game.screen());
            Assert.Contains("_discounText \"-66%\"", game.screen());
        }

        [Fact]
        public void BuyOfferGivesTheOffersRewardsForItsPrice()
        {
            var game = new TestGame();
            ISUser server = LocalServer.instance.user;
            // Resources are read from the server user before the purchase so the changes can be
            // checked.
            int gold = server.getGold(), energy = server.getEnergy(), money = server.getMoney();

            // Buying 1003 on the offline server adds 15000 gold and 80 energy and takes 79 money.
            game.host.container.Resolve<IServerFacade>().buyOffer(r => { }, null, "1003");

            Assert.Equal(gold + 15000, server.getGold());
            Assert.Equal(energy + 80, server.getEnergy());
            Assert.Equal(money - 79, server.getMoney());
        }

        /// <summary>After a level: the kit (1008) or the super sets (1015, 1016) from their start level.</summary>
        [Theory]
        [InlineData(3, false, "1008", typeof(TOfferBeginnersKit))]
        [InlineData(2, false, "1008", null)]
        [InlineData(3, true, "1008", null)]
        [InlineData(5, false, "1015,1016", typeof(TOfferBeginnerSuper))]
        public void BeginnerOffersOpenAfterALevelFromTheirStartLevel(int level, bool isBonus, string offers, Type expected)
        {
            // Cases: the kit opens at its start level 3; it does not open at level 2 or on a bonus
            // level; at level 5 with 1015 and 1016 activated, the super offer opens.
            var game = new TestGame();
            var server = game.host.container.Resolve<IServerFacade>();
            object answer = null;
            // Each id is activated in turn, but only the last answer is kept and applied to the
            // client user before the check runs.
            foreach (string id in offers.Split(','))
                server.initOffer(r => answer = r, null, id);
            Game.instance.user.update((JsonData)answer);

            // The checker is built directly from the server facade and UI manager; start takes the
            // level just passed and whether it was a bonus level.
            new utils.CheckBeginnerOffer(server, game.host.container.Resolve<IUIManager>()).start(level, isBonus);

            // The outcome is reduced to the first offer window type found, or null when neither
            // opened.
            Assert.Equal(expected, window<TOfferBeginnersKit>(game) != null ? typeof(TOfferBeginnersKit)
                : window<TOfferBeginnerSuper>(game) != null ? typeof(TOfferBeginnerSuper) : null);
        }

        /// <summary>A loss below action 1010's levels (9 on): the replay opens the level popup.</summary>
        [Fact]
        public void ReplayAfterALossAtAnEarlyLevelOpensTheLevelPopup()
        {
            var game = new TestGame();
            game.run(TutorialOff);
            game.run("click StartScreenView(Clone).StartGame", "click DailyBonusView(Clone).closePressed", "click FirstOfferView(Clone).closePressed");
            var map = game.host.container.Resolve<mapLib.TMapNavigator>().currentMap;
            // Level 0 of the current map starts as a map tap would; the level is then played and a
            // loss is forced through the kitchen's cheat.
            Game.instance.startGame(map, map.getLevel(0)); // a level tapped on the map
            game.run("wait 1", "click StartLevelView(Clone).playPressed", "wait 3");
            kitchenLib.TKitchen.instance.CheatLevelLose(); // the developer console's lose

            // From the continuation popup the player goes to the map, and replay from the fail
            // popup opens the level popup directly, with no after-lose offer or hint.
            game.run("wait 3", "click ContinuationView(Clone).goToMap", "wait 3", "click FailLevelView(Clone).replayPressed");

            Assert.NotNull(window<StartLevelWindow>(game));
        }

        /// <summary>
        /// A loss at a level past the eighth within action 1010's levels (9..14): the replay shows
        /// the after-lose offer, then the hint, then the level popup. The server keeps 1010 active
        /// from the win of its start level 9 on.
        /// </summary>
        [Fact]
        public void ALossWithinAction1010sLevelsShowsTheAfterLoseOfferThenTheHint()
        {
            var first = new TestGame();
            editSaved(r =>
            {
                // With this saved progress (c 10, b 0, ten m entries for ids 0 to 9 with s 1 and g
                // 100, and 1010 set for levels 9 to 14), the level started from doors0 is level
                // 10, as asserted below.
                r["p"]["c"] = 10;
                r["p"]["b"] = 0;
                r["p"]["m"] = JsonMapper.ToObject("[]");
                for (int i = 0; i < 10; i++)
                    r["p"]["m"].Add(JsonMapper.ToObject("{\"i\":" + i + ",\"s\":1,\"g\":100}"));
                r["u"]["ul"] = JsonMapper.ToObject("[{\"1\":[1,1,1]},{\"1\":[1,1,1]}]");
                r["aa"] = JsonMapper.ToObject("{\"1010\":{\"ls\":\"9\",\"le\":\"14\"}}");
            });
            PlayerPrefs.SetInt("tutorialStatus", 0);
            var game = new TestGame(first.dataPath);
            game.run("click AgreementPopupView(Clone).closePressed", "click StartScreenView(Clone).StartGame", "wait 2",
                "click DailyBonusView(Clone).closePressed", "click doors0/prefab(Clone).doorClicked", "wait 8",
                "click StartLevelView(Clone).playPressed", "wait 3");
            Assert.Equal(10, kitchenLib.TKitchen.instance.loc.id);

            // The long waits let the level end in a loss without a cheat; replay from the fail
            // popup then starts the 1010 flow.
            game.run("wait 100", "wait 12", "click FailLevelView(Clone).replayPressed", "wait 2");

            Assert.NotNull(window<TOfferAfterLose>(game));
            Assert.Contains("_bubleText \"Don't give up! Take this to win next time.\"", game.screen());
            game.run("click OfferAfterLoseView(Clone).closePressed", "wait 1");
            Assert.NotNull(window<THintsAfterLooseWindow>(game));
            game.run("click HintsAfterLooseView(Clone).ClosePopup", "wait 2");
            Assert.NotNull(window<StartLevelWindow>(game));
        }

        /// <summary>
        /// After a loss at a level outside action 1010's levels (9..14), or with 1010 bought: no
        /// offer; on a replay the hint, then close.
        /// </summary>
        [Theory]
        [InlineData(15, false)]
        [InlineData(10, true)]
        public void Action1010ShowsNoOfferOutsideItsLevelsOrOnceBought(int level, bool bought)
        {
            var game = new TestGame();
            var user = Game.instance.user;
            // 1010 is activated and applied to the client user; in the bought case it is then
            // listed as inactive. Level 15 lies past 14, so neither case should show the offer.
            game.host.container.Resolve<IServerFacade>().initOffer(r => user.update((JsonData)r), null, "1010");
            if (bought)
                user.inActiveOffers = JsonMapper.ToObject("[\"1010\"]");
            user.currentLevelId = level;
            var map = game.host.container.Resolve<mapLib.TMapNavigator>().currentMap;
            bool closed = false;

            // Show1010 is called directly with replay true; the callback records the end of the
            // flow, which the test expects only after the hint is closed.
            game.host.container.Resolve<IShowPopupManager>().Show1010(
                new StartKitchenData { map = map, location = map.getLevel(0), replay = true }, () => closed = true); // the hint reads a level of the map shown

            Assert.Null(window<TOfferAfterLose>(game));
            Assert.NotNull(window<THintsAfterLooseWindow>(game));
            game.run("click HintsAfterLooseView(Clone).ClosePopup");
            Assert.True(closed);
        }
    }
}
