/*
 * Drives a whole game through TestGame: each test builds a returning user's saved login answer,
 * then clicks, waits and checks the rendered screen text, the log and the LocalServer's user and
 * progress. The viral quest, the cookbook, bonus levels and the tournament are covered, and money,
 * gold and keys are checked on both the client's Game.instance.user and the local server, so a
 * reward counts only if both agree. returningUser is the usual starting point, signIn the Facebook
 * login it can run, and isOpen asks the resolved IUIManager whether a window of a given type is
 * showing.
 */
using System;
using System.IO;
using System.Linq;
using app;
using Engine;
using LitJson;
using Server;
using Social;
using UnityEngine;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>The viral quest, the cookbook, bonus levels and the tournament.</summary>
    public class Bonus2Tests
    {
        /// <summary>
        /// A quest in progress: the tests read "w" as set once the wall post is made and set "s" to
        /// 1 for a completed quest; "i" with m 3 and h 1 renders as "1/3", "l" with m 15 and h 0 as
        /// "0/15".
        /// </summary>
        private const string QuestUnderWay = "{\"g\":true,\"w\":false,\"i\":{\"m\":3,\"h\":1},\"l\":{\"m\":15,\"h\":0},\"s\":0}";
        /// <summary>
        /// Progress for bonus level "i1" with gold and stars at 0; the tests read "s" as the best
        /// stars and "g" as the gold saved for it.
        /// </summary>
        private const string BonusLevelOpen = "{\"i1\":{\"g\":0,\"s\":0,\"t\":2000000000}}";

        /// <summary>
        /// A returning user past the tutorial whose saved login answer has reached the given level (the
        /// levels before it won, the guard's post and the unlocks of the maps before its own bought), edited by
        /// edit; who accepts the agreement, signs in if asked, presses play and closes the daily bonus.
        /// </summary>
        private static TestGame returningUser(int level, Action<JsonData> edit = null, bool signedIn = false)
        {
            // The sign-in step is passed only when signedIn is true; otherwise null is passed in
            // its place.
            return TestGame.returning(r =>
            {
                TestGame.atLevel(r, level, 3);
                r["p"]["b"] = level > 3 ? 0 : -1;
                // ul is made an array before any Add, so Add appends entries to a list instead of
                // leaving the type to be inferred.
                r["u"]["ul"] = new JsonData();
                r["u"]["ul"].SetJsonType(JsonType.Array);
                // Bought unlocks are written for levels 5, 10, 15 and so on below level minus one:
                // at level 14, i is 4 and then 9, giving "5" and "10", and 14 stops the loop; at
                // level 5 the loop writes nothing.
                for (int i = 4; i < level - 1; i += 5)
                    r["u"]["ul"].Add(JsonMapper.ToObject("{\"" + (i + 1) + "\":[1,1,1]}"));
                // The unlock under way (each unlock's record: its level, then its three slots, one open).
                r["u"]["ul"].Add(JsonMapper.ToObject("{\"" + level + "\":[1,1,0]}"));
                // edit runs last, so it can overwrite anything the helper set above.
                if (edit != null)
                    edit(r);
            }, signedIn ? signIn : (Action<TestGame>)null);
        }

        /// <summary>The start screen's Facebook login; the window that follows it closes.</summary>
        private static void signIn(TestGame game)
        {
            game.run("click StartScreenView(Clone).ToggleLogInLogOut", "wait 2", "click FBConnectDiscconectView(Clone).closePressed");
        }

        private static bool isOpen<T>(TestGame game)
        {
            // A window counts as open when findWindow returns a non-null result for its type.
            return game.host.container.Resolve<IUIManager>().findWindow(typeof(T)) != null;
        }

        [Fact]
        public void ViralQuestShowsItsStepsAndTheWallPostGoesToBothServers()
        {
            var game = returningUser(17, r => r["vq"] = JsonMapper.ToObject(QuestUnderWay), true);

            game.run("click _viralButton");
            string screen = game.screen();
            // The screen text is indented by depth; _viralItems2 shows a counter with no value
            // next to its _taskButton.
            Assert.Contains("_viralItems0\n          _taskCounter \"1/1\"\n        _viralItems1\n          _taskCounter \"1/3\"\n          _taskButton\n"
                + "        _viralItems2\n          _taskCounter\n          _taskButton\n        _viralItems3\n          _taskCounter \"0/15\"", screen);

            game.run("click ViralQuestView(Clone).tellPressed");
            // After the post is made, _tellAbout no longer appears anywhere on the screen.
            Assert.DoesNotContain("_tellAbout", game.screen());
            // The client's log records the post being answered, and the next line checks that the
            // local server stored the post as made.
            Assert.Contains(game.log, l => l.StartsWith("URL_ANSWER: ") && l.Contains("/v/p ok"));
            Assert.True((bool)LocalServer.instance.user.getViralQuest()["w"]);

            game.run("click ViralQuestView(Clone).closePressed", "click _viralButton");
            // When the window is opened again, _viralItems2 is followed directly by _viralItems3,
            // without its _taskButton.
            Assert.Contains("_viralItems2\n          _taskCounter\n        _viralItems3", game.screen());
        }

        [Theory]
        [InlineData(false, 0, "_socialConnect [button]")]
        [InlineData(true, 0, "_getReward [button disabled]")]
        [InlineData(true, 1, "_getReward [button]")]
        public void TheRewardButtonIsOpenOnlyToASignedInPlayerWhoseQuestIsComplete(bool signedIn, int status, string button)
        {
            var game = returningUser(17, r => { r["vq"] = JsonMapper.ToObject(QuestUnderWay); r["vq"]["s"] = status; }, signedIn);
            // The money is read before the window opens, so the reward of 10 is checked as a
            // difference.
            int money = Game.instance.user.money;

            game.run("click _viralButton");
            Assert.Contains(button + "\n", game.screen());
            if (status != 1)
                return;

            // The game server pays the reward of the quest the synchronised progress completed, once.
            game.run("click ViralQuestView(Clone).getRewardPressed");
            Assert.False(isOpen<TViralQuest>(game));
            Assert.Equal(money + 10, Game.instance.user.money);
            Assert.Equal(money + 10, LocalServer.instance.user.getMoney());
            // The 403 count is taken first, so 403s logged earlier do not matter; a second
            // viralComplete must add exactly one.
            int errors = game.log.Count(l => l.Contains("HTTP_SERVICE_ERROR: 403"));
            game.host.container.Resolve<Net.IServerFacade>().viralComplete(null, null);
            game.run("wait 1");
            Assert.Equal(errors + 1, game.log.Count(l => l.Contains("HTTP_SERVICE_ERROR: 403")));
        }

        /// <summary>A quest of the progress merged into the server's user block keeps its own fields, not the user's.</summary>
        [Fact]
        public void AQuestMergedIntoTheServersUserBlockKeepsItsOwnFields()
        {
            // The response's user block has "g" 500; the merged quest must keep its own "g" 1 from
            // the progress and take "s" 1 from it, not the response's 0.
            string merged = AIModifyHelper.modify(JsonMapper.ToObject("{\"u\":{\"g\":500,\"vq\":{\"g\":1,\"s\":1}}}"),
                "{\"response\":{\"u\":{\"g\":500,\"vq\":{\"s\":0}}}}");

            JsonData quest = JsonMapper.ToObject(merged)["response"]["u"]["vq"];
            Assert.Equal(1, (int)quest["g"]);
            Assert.Equal(1, (int)quest["s"]);
        }

        [Fact]
        public void CookBookShowsTheMapsDishesAndTasksOnceBeforeTheCurrentLevel()
        {
            // At level 14 the maps for 5 and 10 are unlocked, so the door on floors4 opens onto a
            // finished map.
            var game = returningUser(14);

            game.run("click floors4/doors4/prefab(Clone).doorClicked", "wait 3");
            Assert.True(isOpen<CookBookWindow>(game));
            string screen = game.screen();
            Assert.Contains("_dishName \"Boiled corn\"", screen);
            Assert.Contains("_dishName \"Burger\"", screen);
            // The task line reports the keys the player has, which is 0 here.
            Assert.Contains("_taskText \"Collect 3 keys (you have 0)\"", screen);

            game.run("click CookBookView(Clone).closeWindow", "wait 2");
            Assert.True(isOpen<StartLevelWindow>(game));
            // A second click on the same door opens the start window directly; the cookbook is not
            // shown again.
            game.run("click StartLevelView(Clone).closePressed", "click floors4/doors4/prefab(Clone).doorClicked", "wait 3");
            Assert.False(isOpen<CookBookWindow>(game));
            Assert.True(isOpen<StartLevelWindow>(game));
        }

        [Fact]
        public void TheMapsCookBookRewardComesWithItsUnlockOnBothSides()
        {
            var game = returningUser(5, r => r["u"]["m"] = 5);

            // friendSlots2 is the slot the helper left at 0 in the unlock record for level 5, so
            // buying it completes the unlock.
            game.run("click TMapView(Clone)/prefab(Clone)", "click friendSlots2.buyPosition");

            Assert.True(isOpen<CookBookRewardWindow>(game));
            Assert.Contains("_rewardText \"+10\"", game.screen());
            Assert.Contains("_rewardText \"+2H\"", game.screen());
            // The +10 shown must reach both the client's money and the local server's money, and
            // the +2H must appear as a positive infinite-energy time.
            Assert.Equal(10, Game.instance.user.money);
            Assert.Equal(10, LocalServer.instance.user.getMoney());
            Assert.True(LocalServer.instance.user.getInfinityEnegryTime() > 0);
        }

        [Fact]
        public void ABonusLevelPlayedToItsEndCompletesThroughTheLocalServer()
        {
            var game = returningUser(3, r => r["p"]["bm"] = JsonMapper.ToObject(BonusLevelOpen));
            // Gold is read before the start, so the start's cost of 100 can be checked.
            int gold = LocalServer.instance.user.getGold();

            game.run("click bonusDoor/prefab(Clone).doorClicked", "wait 3");
            Assert.True(isOpen<StartLevelWindow>(game));
            // The 60 shown is the same amount the win test expects on top of the stars' gold.
            Assert.Contains("_counterText \"60\"", game.screen());

            game.run("click StartLevelView(Clone).playPressed", "wait 3");
            Assert.Contains("BonusLevelStartExecuter => incoming params", string.Join("\n", game.log));
            Assert.Equal(gold - 100, LocalServer.instance.user.getGold());

            // Waiting out the level without playing it ends in a loss, so the completion is sent
            // with 0 stars.
            game.run("wait 100");
            Assert.Contains("BonusLevelCompleteExecuter => incoming params", string.Join("\n", game.log));
            Assert.True(isOpen<FailLevelWindow>(game));
            Assert.Equal(0, (int)LocalServer.instance.progress.progressObject["bm"]["i1"]["s"]);
        }

        [Theory]
        [InlineData(0, 3)]
        [InlineData(3, 0)]
        public void AWonBonusLevelGivesItsGoldBonusAndKeysOnlyForStarsAboveTheBest(int bestStars, int keys)
        {
            // With a best of 0 a three-star win earns 3 keys; with a best of 3 it earns none.
            var game = returningUser(3, r => { r["p"]["bm"] = JsonMapper.ToObject(BonusLevelOpen); r["p"]["bm"]["i1"]["s"] = bestStars; });
            game.run("click bonusDoor/prefab(Clone).doorClicked", "wait 3", "click StartLevelView(Clone).playPressed", "wait 3");
            // Gold is read after the start's cost, so only the win's payment is measured.
            int gold = LocalServer.instance.user.getGold();

            // The developer console's win: three stars' gold (70).
            kitchenLib.TKitchen.instance.CheatLevelWin();

            // The 70 for the stars and the 60 bonus are expected in both cases; only the keys
            // depend on the best stars.
            Assert.Equal(gold + 70 + 60, LocalServer.instance.user.getGold());
            Assert.Equal(keys, LocalServer.instance.user.getKeys());
            Assert.Equal(70, (int)LocalServer.instance.progress.progressObject["bm"]["i1"]["g"]);
            Assert.Equal(3, (int)LocalServer.instance.progress.progressObject["bm"]["i1"]["s"]);
            // The chef's happy animation ends (an animation event): the map and the level's result.
            game.run("click GirlView(Clone).OnEnterFrameHandler(happy_end)", "wait 3");
            Assert.True(isOpen<FinishLevelWindow>(game));
        }

        /// <summary>A bonus level lost after a win of the same session pays neither its bonus nor keys.</summary>
        [Fact]
        public void ABonusLevelLostAfterAWinPaysNoBonus()
        {
            var game = returningUser(3, r => r["p"]["bm"] = JsonMapper.ToObject(BonusLevelOpen));
            game.run("click bonusDoor/prefab(Clone).doorClicked", "wait 3", "click StartLevelView(Clone).playPressed", "wait 3");
            kitchenLib.TKitchen.instance.CheatLevelWin();
            game.run("click GirlView(Clone).OnEnterFrameHandler(happy_end)", "wait 3", "click FinishLevelView(Clone).closePressed", "wait 3");

            // The same bonus level is played again in the same session, and the gold and keys are
            // read after it starts.
            game.run("click bonusDoor/prefab(Clone).doorClicked", "wait 3", "click StartLevelView(Clone).playPressed", "wait 3");
            int gold = LocalServer.instance.user.getGold();
            int keys = LocalServer.instance.user.getKeys();
            game.run("wait 100");

            Assert.True(isOpen<FailLevelWindow>(game));
            Assert.Equal(gold, LocalServer.instance.user.getGold());
            Assert.Equal(keys, LocalServer.instance.user.getKeys());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ABonusDoorWithoutItsLevelOpenedStaysLocked(bool opened)
        {
            // Without the "bm" record the bonus door has no level to open.
            var game = returningUser(3, r => { if (opened) r["p"]["bm"] = JsonMapper.ToObject(BonusLevelOpen); });

            game.run("click bonusDoor/prefab(Clone).doorClicked", "wait 3");

            Assert.Equal(opened, isOpen<StartLevelWindow>(game));
            // A refused door writes exactly the line "LOCKED" to the log.
            Assert.Equal(!opened, game.log.Contains("LOCKED"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TournamentInfoShowsTheRunningTournamentToASignedInPlayer(bool signedIn)
        {
            var game = returningUser(4, r => r["u"]["tr"] = 25, signedIn);

            Assert.Equal(signedIn, ui.TTournamentLobby.active);
            // The reward list is checked whether or not the player is signed in.
            Assert.Equal(new[] { 50, 30, 10 }, ui.TTournamentLobby.rewards);
            Assert.Equal(signedIn, game.screen().Contains("_tournamentLobby"));
            if (!signedIn)
                return;
            game.run("click _tournamentLobby/_button");
            Assert.True(isOpen<TTournamentInfo>(game));
            Assert.Contains("_points \"25\"", game.screen());
            double left = Game.instance.tourXML.getTourAttribute("end_time") - Game.instance.serverTime;
            // Only the hours before ":" are compared, so the seconds that pass between the two
            // readings do not matter; 7260 seconds left gives "2:".
            Assert.Contains("_timeLeft \"" + ((long)left / 3600) + ":", game.screen());
        }

        /// <summary>
        /// A tournament the signed-in player scored in ends (the game server's record of it moves into
        /// the past): the next sign-in brings its results once, and the start shows them; the end
        /// message's reward window claims the place's reward once, though that sign-in entered the
        /// running tournament.
        /// </summary>
        [Fact]
        public void AnEndedTournamentsResultsComeWithTheNextSignInOnce()
        {
            var game = returningUser(4, r => r["u"]["tr"] = 25, true);
            string file = Path.Combine(game.dataPath, "gameserver.json");
            JsonData state = JsonMapper.ToObject(File.ReadAllText(file));
            // Setting the end one second in the past makes user 10001's scored tournament an ended
            // one on the next sign-in.
            state["users"]["10001"]["tournament"]["end"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1;
            File.WriteAllText(file, state.ToJson());
            int gold = 0;

            for (int start = 0; start < 2; start++)
            {
                // Each pass restarts the game on the same data directory, so what the first start
                // saved is read by the second.
                game = new TestGame(game.dataPath);
                game.run("click AgreementPopupView(Clone).closePressed");
                signIn(game);
                game.run("click StartScreenView(Clone).StartGame", "wait 2");
                // The results window must open on the first start only.
                Assert.Equal(start == 0, isOpen<ResultTourneyWindow>(game));
                if (start == 1)
                    break;
                Assert.Matches("_placeText \"1\"\\s+_nameText \"Alex\"\\s+_scoreText \"25\"\\s+_rewardText \"50\"", game.screen());
                // The expected gold is the current gold plus the first place's reward of 50 shown
                // above.
                gold = LocalServer.instance.user.getGold() + 50;
                game.run("click ResultTourneyView(Clone)/_closeButton", "click _upPanel.messagesPressed",
                    "click _messagesItemPrefab(Clone)/_blueButton#0", "click GiftFromFriendsView(Clone).getPressed", "wait 1");
                Assert.Contains("_goldCountText \"" + gold + "\"", game.screen());
            }
            // After the second start the gold is unchanged, so the reward was paid once.
            Assert.Equal(gold, LocalServer.instance.user.getGold());
            string refused = null;
            // A direct claim of place "1" must then fail, with the 403 passed to the error
            // callback.
            game.host.container.Resolve<Net.IServerFacade>().getTournamentReward(null, e => refused = e, "1");
            game.run("wait 1");
            Assert.Contains("403", refused);
        }
    }
}
