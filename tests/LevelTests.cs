/*
 * Each level test builds a returning user with user(). That helper frees any kitchen an earlier
 * test left and edits the saved login response before TestGame starts the game on the map. The
 * tests then drive play with game.run scripts of clicks and waits. They check the windows the UI
 * manager holds, the statics of TKitchen, TTimeCounter and TGuest, the user model and LocalServer.
 * No clip plays, so the chef's animation ends are clicked as events, and the helpers' fixed waits
 * decide whether corn is cooked or burnt.
 */
using System;
using System.Linq;
using app;
using Engine;
using kitchenLib;
using LitJson;
using UnityEngine;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>A level started from the map, played in the kitchen, won or lost.</summary>
    public class LevelTests
    {
        /// <summary>
        /// A returning user past the tutorial at the given level (the levels before it won), with that
        /// energy, who accepts the agreement, presses play and closes the daily bonus: the map.
        /// </summary>
        private static TestGame user(int level, int energy = 50)
        {
            // An earlier test's kitchen (statics: its guests, pause, clock) ends as a finished level ends it.
            TKitchen.instance?.free();
            // The callback edits the response JSON r before the game reads it, so every value set
            // here is in place at the first frame.
            return TestGame.returning(r =>
            {
                TestGame.atLevel(r, level, 1);
                // "b" is 0 above level 3 and -1 up to it. For level 9 the list below gets one
                // entry (only 4 is below 9), and for level 10 it gets two.
                r["p"]["b"] = level > 3 ? 0 : -1;
                // The episode unlocks before the level done (xml/game unlocks at levels 4, 9, 14, 19).
                if (level > 4)
                    r["u"]["ul"] = JsonMapper.ToObject("[" + string.Join(",", new[] { 4, 9, 14 }.Where(l => l < level).Select(l => "{\"1\":[1,1,1]}")) + "]");
                // One each of items 20021 and 30203. The booster test spends the single 30203 and
                // expects its count to reach 0.
                r["i"]["20021"] = JsonMapper.ToObject("{\"c\":1}");
                r["i"]["30203"] = JsonMapper.ToObject("{\"c\":1}");
                // "e" takes the energy argument (50 by default), and "et" is stamped with
                // LocalServer's current unix time.
                r["u"]["e"] = energy;
                r["u"]["et"] = Server.LocalServer.instance.unixTime;
            });
        }

        private static bool open<T>(TestGame game)
        {
            // A window counts as open while the UI manager still finds one of type T, including
            // windows left behind the newest one.
            return game.host.container.Resolve<IUIManager>().findWindow(typeof(T)) != null;
        }

        /// <summary>Clicks the level's door on the map and plays it from the start window.</summary>
        private static void play(TestGame game, int door)
        {
            // The door's number is its place on the map being shown: doors2 on the first map is
            // level 2.
            game.run("click doors" + door + "/prefab(Clone).doorClicked", "wait 8", "click StartLevelView(Clone).playPressed", "wait 3");
        }

        private const string Pot = "pot_20001_20002_20003_20004_/clickReciever";

        /// <summary>Corn into the pot, the boiled corn out once cooked, to the guest who ordered it.</summary>
        private static void cookCornAndServe(TestGame game)
        {
            // Corn goes in, and 5 waits later it is taken out cooked and served. 12 waits, as in
            // the burn test, leave item 10000 in the pot instead. The last wait lets the guest pay
            // and leave.
            game.run("click item4", "wait 3", "click " + Pot, "wait 5", "click " + Pot, "wait 3", "click GuestView(Clone).onClick", "wait 8");
        }

        /// <summary>No clip plays here: the chef's animations end when told (Unity's animation events).</summary>
        private static void chefAnimationsEnd(TestGame game)
        {
            // Each clip end is followed by a wait so that the win flow it triggers has run before
            // the next event.
            game.run("click GirlView(Clone).OnEnterFrameHandler(happy_end)", "wait 3", "click GirlView(Clone).OnEnterFrameHandler(idle0_0_end)", "wait 3");
        }

        [Fact]
        public void ALevelOnTheMapStartsInTheKitchenForItsEnergy()
        {
            var game = user(2);

            game.run("click doors2/prefab(Clone).doorClicked", "wait 3");
            Assert.True(open<StartLevelWindow>(game));
            // The start window asks 5 energy, so the user's 50 becomes 45 once play is pressed.
            Assert.Contains("_costText \"Play 5\"", game.screen());
            game.run("click _boosterItemPrefab(Clone).itemPressed", "click StartLevelView(Clone).playPressed", "wait 3");

            Assert.True(open<MainGameWindow>(game));
            Assert.Equal(2, TKitchen.instance.loc.id);
            Assert.Equal(45, Game.instance.user.energy);
            // The booster picked on the start window is what sets the kitchen's cooking factor to
            // 0.7.
            Assert.Equal(0.7f, TKitchen.instance.cookingFactor);
            Assert.Contains(game.log, l => l.StartsWith("LevelStartExecuter"));
            Assert.Contains("pot_20001_20002_20003_20004_", game.screen());
        }

        [Fact]
        public void ACookedDishServedToTheGuestWhoOrderedItIsPaidWithTips()
        {
            var game = user(0);
            play(game, 0);

            // Clicking the guest with empty hands pays nothing, which the 0 below confirms.
            game.run("click GuestView(Clone).onClick", "wait 3");
            Assert.Equal(0, TKitchen.instance.gold);
            cookCornAndServe(game);

            // The dish pays 10, plus up to 3 in tips.
            Assert.InRange(TKitchen.instance.gold, 10, 10 + 3);
            Assert.Equal(1, TKitchen.progress.c);
            Assert.Null(TKitchen.instance.myPers.item1);
        }

        [Fact]
        public void TryingARecipeCostsNoEnergyAndEndsInTheTutorialCompleteWindow()
        {
            var game = user(0);
            game.run("click doors0/prefab(Clone).doorClicked", "wait 3", "click _recipeItemPrefab(Clone).itemPressed", "wait 3");
            Assert.True(TKitchen.instance.trainingRecipe);

            // The recipe trial uses the same cooking steps as cookCornAndServe, but its last wait
            // is 3, since the trial ends on the tutorial-complete window.
            game.run("click item4", "wait 3", "click " + Pot, "wait 5", "click " + Pot, "wait 3", "click GuestView(Clone).onClick", "wait 3");
            Assert.True(open<TutorialCompleteWindow>(game));
            game.run("click TutorialCompleteView(Clone).closePressed", "wait 3");

            Assert.True(open<MainMenuWindow>(game));
            // Energy stays at the 50 user() set, because a recipe trial is free.
            Assert.Equal(50, Game.instance.user.energy);
        }

        [Fact]
        public void AnInGameBoosterIsSpentForItsEffect()
        {
            var game = user(2);
            play(game, 2);

            game.run("click boostersPanel.ingameBoosterPressed(heartBlast)");
            // The booster's animation window pauses the kitchen until its panel is clicked.
            Assert.True(open<BonusElementAnimationWindow>(game) && TKitchen.instance.paused);
            game.run("click BonusElementAnimationView(Clone).onPanelClick", "wait 1");

            Assert.True(TKitchen.instance.lovedYou);
            Assert.False(TKitchen.instance.paused);
            Assert.Equal(0, Game.instance.user.items.find(30203).count);
        }

        [Fact]
        public void ADishLeftInTheDeviceBurnsAndOnlyTheTrashTakesIt()
        {
            var game = user(0);
            play(game, 0);

            // A 12 wait between the pot clicks, against 5 in cookCornAndServe, burns the corn into
            // item 10000.
            game.run("click item4", "wait 3", "click " + Pot, "wait 12", "click " + Pot, "wait 3");
            Assert.Equal(10000, TKitchen.instance.myPers.item1.itemId);
            game.run("click GuestView(Clone).onClick", "wait 3");
            Assert.Equal(0, TKitchen.instance.gold);
            game.run("click trash_20000_/clickReciever", "wait 3");
            Assert.Null(TKitchen.instance.myPers.item1);
        }

        [Fact]
        public void PauseStopsTheClockAndTimeRunningOutShortOfTheGoalOffersTimeThenLoses()
        {
            var game = user(4);
            play(game, 3);

            game.run("click pauseButton");
            Assert.True(open<PauseWindow>(game) && TKitchen.instance.paused);
            int left = TTimeCounter.win.timeLeft;
            game.run("wait 20");
            // While paused, 20 waits leave timeLeft unchanged. After resuming, 20 waits raise it
            // by more than 15000.
            Assert.Equal(left, TTimeCounter.win.timeLeft);
            game.run("click PauseView(Clone).playPressed", "wait 20");
            Assert.True(TTimeCounter.win.timeLeft > left + 15000);

            game.run("wait 70");
            // 70 more waits run the clock out short of the goal. The continuation offer shows
            // first, and 11 waits later comes the fail window with the map under it.
            Assert.True(open<TContinuationWindow>(game));
            game.run("wait 11");
            Assert.True(open<FailLevelWindow>(game));
            Assert.True(open<MainMenuWindow>(game));
        }

        [Fact]
        public void GuestsLeftUnservedLoseTheLevelAfterTheOfferOfMoreGuests()
        {
            var game = user(0);
            play(game, 0);

            game.run("wait 90");
            Assert.True(open<TContinuationWindow>(game));
            // By the offer every guest has gone, so TGuest.guestsNow is empty.
            Assert.Empty(TGuest.guestsNow);
            game.run("wait 11");

            Assert.True(open<FailLevelWindow>(game));
            Assert.Contains("_bublePack \"-5\"", game.screen());
            // The loss keeps the 5 energy the start took: 50 becomes 45.
            Assert.Equal(45, Game.instance.user.energy);
        }

        [Fact]
        public void AFirstWinGoesOnToTheNextLevelAndExitFromPauseShowsItOpenOnTheMap()
        {
            var game = user(0);
            play(game, 0);
            for (int guest = 0; guest < 3; guest++)
                cookCornAndServe(game);

            chefAnimationsEnd(game);
            Assert.Contains(game.log, l => l == "showWindow: LevelCompletePopup");
            Assert.Equal(1, TKitchen.instance.loc.id);
            Assert.Equal(1, Game.instance.user.level);
            Assert.Equal(2353, Game.instance.user.gold);
            // The win advances the level both in the user model and in LocalServer's progress.
            Assert.Equal(1, Server.LocalServer.instance.progress.getLastLevel());

            game.run("click pauseButton", "click PauseView(Clone).gotoMapPressed", "wait 3");
            Assert.True(open<MainMenuWindow>(game));
            // Going to the map frees the kitchen, so the instance is null afterwards.
            Assert.Null(TKitchen.instance);
            game.run("click doors1/prefab(Clone).doorClicked", "wait 3");
            Assert.True(open<StartLevelWindow>(game));
        }

        [Fact]
        public void AReplayWonWithMoreStarsPaysTheirKeys()
        {
            var game = user(2);
            play(game, 0);
            int keys = Game.instance.user.starKeys;
            for (int guest = 0; guest < 3; guest++)
                cookCornAndServe(game);

            chefAnimationsEnd(game);

            // 33 gold is two stars of level 0, won before with one: one key.
            Assert.Equal(keys + 1, Game.instance.user.starKeys);
        }

        [Fact]
        public void AWinPastTheFirstLevelsShowsTheFinishWindowWithItsCoins()
        {
            // Level 9 shows a later map, so the previous-map button brings back door 0 for the
            // replay.
            var game = user(9);
            game.run("click _prevMapButton", "wait 2");
            play(game, 0);
            for (int guest = 0; guest < 3; guest++)
                cookCornAndServe(game);

            chefAnimationsEnd(game);

            Assert.True(open<FinishLevelWindow>(game));
            Assert.Contains("_earnCountText \"33\"", game.screen());
            game.run("click _taskButton", "wait 2");
            Assert.True(open<WinTasksPopupWindow>(game));
            // The task popup shows the same 33 coins out of 100, and 3 out of 10.
            Assert.Contains("amountTF \"33 / 100\"", game.screen());
            Assert.Contains("amountTF \"3 / 10\"", game.screen());
        }

        [Fact]
        public void ALevelPastTheEighthLostAndReplayedShowsAHintFirst()
        {
            var game = user(9);
            play(game, 4);
            // The two waits together (112) run the level out past its continuation offer, ending
            // in the fail window.
            game.run("wait 100", "wait 12");
            Assert.True(open<FailLevelWindow>(game));

            game.run("click FailLevelView(Clone).replayPressed", "wait 2");
            Assert.True(open<THintsAfterLooseWindow>(game));
            Assert.Contains("MainText \"Serve every guest before they run out of patience.\"", game.screen());
            game.run("click HintsAfterLooseView(Clone).ClosePopup", "wait 2");
            Assert.True(open<StartLevelWindow>(game));
        }

        [Theory]
        [InlineData(19, false)]
        [InlineData(20, true)]
        [InlineData(35, true)]
        [InlineData(36, false)]
        public void TheRateUsWindowAsksAfterTheTwentiethLevelThenEveryFifteenth(int level, bool asks)
        {
            var game = user(0);

            // The level is passed straight in, so the user's own level plays no part. 20 asks and
            // 35 (20 + 15) asks, while 19 and 36 do not.
            game.host.container.Resolve<PopupManagers.IShowPopupManager>().ShowRateUS(level);

            Assert.Equal(asks, open<TRateUSWindow>(game));
        }

        /// <summary>
        /// A user past the first-level tutorial who owns the holding plate starts (tutorial on) in
        /// level 2's kitchen, whose special list holds the plate: the first guest pauses the kitchen on
        /// the plate's hint, its button opens the platter window, whose close plays on and ends "hp".
        /// </summary>
        [Fact]
        public void ThePlatterTutorialOpensItsWindowOnTheLevelWithThePlate()
        {
            var first = user(2);
            // The login response that the first game saved under AI_KEY is edited and written back
            // before the second game starts from the same data path.
            JsonData ai = JsonMapper.ToObject(PlayerPrefs.GetString("AI_KEY"));
            ai["response"]["u"]["t"] = JsonMapper.ToObject("{\"gf1\":1}");
            ai["response"]["i"]["20059"] = JsonMapper.ToObject("{\"c\":1}");
            PlayerPrefs.SetString("AI_KEY", ai.ToJson());
            // Tutorial status 1 turns the tutorial on, which gives the start its step 62 and
            // pauses the kitchen.
            PlayerPrefs.SetInt("tutorialStatus", 1);
            var game = new TestGame(first.dataPath);

            game.run("click AgreementPopupView(Clone).closePressed", "click StartScreenView(Clone).StartGame", "wait 6");
            Assert.Equal(2, TKitchen.instance.loc.id);
            Assert.Contains("STEP = 62", game.log);
            Assert.True(TKitchen.instance.paused);
            Assert.Contains("_tooltipText \"A guest has come! Put a dish on the plate when your hands are full.\"", game.screen());
            game.run("click TutorialView(Clone).OnNextButtonClick", "wait 1");
            Assert.True(open<PlatterTutorialWindow>(game));
            game.run("click PlatterTutorialWindowView(Clone).closePressed", "wait 1");

            Assert.False(open<PlatterTutorialWindow>(game));
            Assert.False(TKitchen.instance.paused);
            // Closing the platter window records "hp" as 1 in the user's tutorial state.
            Assert.Equal(1, (int)Game.instance.user.tutorialState["hp"]);
        }
    }
}
