using System;
using System.Linq;
using app;
using Engine;
using Facebook.Unity;
using Kitchen;
using LitJson;
using Models;
using Social;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>
    /// Facebook sign-in and friends, with the game server's stand-in: the friends who
    /// play (stubs/Facebook/facebook.json: Maria at level 10, Sam at level 3), what the user asks of
    /// them coming back as their help in the user data of the next login.
    /// </summary>
    public class SocialTests : IDisposable
    {
        private const string LoginToggle = "StartScreenView(Clone).ToggleLogInLogOut";
        private const string FirstMessage = "_messagesItemPrefab(Clone)/_blueButton#0";

        public void Dispose()
        {
            FB.LogOut();
        }

        private static Window window<T>(TestGame game)
        {
            return game.host.container.Resolve<IUIManager>().findWindow(typeof(T));
        }

        /// <summary>A returning user at the given level, logged in from the start screen, on the map.</summary>
        private static TestGame loggedIn(int level = 3, Action<JsonData> edit = null)
        {
            return TestGame.returning(r =>
            {
                TestGame.atLevel(r, level, 3);
                r["p"]["b"] = level > 3 ? 0 : -1;
                edit?.Invoke(r);
            }, g => g.run("wait 2", "click " + LoginToggle, "wait 2", "click FirstFBConnectView(Clone).closePressed"));
        }

        private static void lowEnergy(JsonData r)
        {
            r["u"]["e"] = 10;
            r["u"]["et"] = Server.LocalServer.instance.unixTime;
        }

        /// <summary>Back to the start screen, log out and in again, and play on: the next login's user data.</summary>
        private static void logInAgain(TestGame game)
        {
            game.run("click _startScreenButton", "click " + LoginToggle, "click FBLogOutView(Clone).closePressed",
                "click " + LoginToggle, "wait 2", "click FBConnectDiscconectView(Clone).closePressed",
                "click StartScreenView(Clone).StartGame", "wait 2", "click _upPanel.messagesPressed");
        }

        /// <summary>Checks every friend in the friends list and asks them.</summary>
        private static void askAll(TestGame game)
        {
            game.run("click _checkBoxAll", "click TAllFriendsListlView(Clone).onCheckBoxAll", "click TAllFriendsListlView(Clone).askPressed");
        }

        [Fact]
        public void LoginFromTheStartScreenWhileOfflineShowsNoConnection()
        {
            var game = new TestGame(serverReachable: false);

            game.run("wait 2", "click " + LoginToggle);

            Assert.False(Game.instance.isOnline);
            Assert.NotNull(window<NoConnectionWindow>(game));
            Assert.False(FB.IsLoggedIn);
        }

        /// <summary>
        /// The first connect shows its reward and pays it once; log out shows the notice; the
        /// next login shows the connected notice, without a second reward.
        /// </summary>
        [Fact]
        public void ConnectLoadsProfileAndFriendsAndLogOutShowsTheNotice()
        {
            var game = new TestGame();
            var social = game.host.container.Resolve<ISocialManager>();
            game.run("wait 2", "click " + LoginToggle, "wait 2");

            Assert.True(social.isLoggedIn);
            Assert.Equal("10001", ProfileSocial.getFBuserId());
            Assert.Equal(new[] { "10002", "10003", "20001", "20002" }, ProfileSocial.getIds());
            Assert.True(social.isFriendsLoaded);
            Assert.NotNull(window<TFirstFBConnectWindow>(game));
            Assert.Contains("RewardTxt \"x5\"", game.screen());
            Assert.Equal(5, Game.instance.user.money);

            game.run("click FirstFBConnectView(Clone).closePressed", "click " + LoginToggle);

            Assert.False(FB.IsLoggedIn);
            Assert.NotNull(window<TFBLogOutWindow>(game));
            Assert.Contains("MessageTxt \"You have logged out of Facebook.\"", game.screen());

            game.run("click FBLogOutView(Clone).closePressed", "click " + LoginToggle, "wait 2");

            Assert.True(FB.IsLoggedIn);
            Assert.NotNull(window<TFBConnectDiscconectWindow>(game));
            Assert.Null(window<TFirstFBConnectWindow>(game));
            Assert.Equal(5, Game.instance.user.money);
        }

        /// <summary>
        /// After a login the friends who play stand on the map's floors by their levels, once
        /// each after a log-out and log-in in the same session.
        /// </summary>
        [Fact]
        public void FriendsWhoPlayStandOnTheMapByTheirLevels()
        {
            var game = loggedIn();

            Assert.Equal(new[] { "Maria", "Sam" }, Game.instance.user.appFriends.Select(f => f.firstname));
            // The floors' pointers show the levels (from 1): the user's, Sam's and Maria's.
            string screen = game.screen();
            Assert.Contains("pointers1 \"4\"", screen);
            Assert.Contains("pointers2 \"11\"", screen);
            for (int login = 0; login < 2; login++)
            {
                Assert.Equal("10002", Game.instance.friendsMapProgress["10"].Single().uid);
                Assert.Equal("10003", Game.instance.friendsMapProgress["3"].Single().uid);
                logInAgain(game);
            }
        }

        /// <summary>
        /// The energy window's ask opens the friends list; the friends asked help, and their help,
        /// in the messages after the next login, fills the energy.
        /// </summary>
        [Fact]
        public void FriendsAskedForEnergyHelpAndTheirHelpIsTakenFromTheMessages()
        {
            var game = loggedIn(edit: lowEnergy);
            int sent = FB.sent.Count;

            game.run("click _upPanel.buyEnergyPressed", "click BuyEnergyView(Clone).askEnergyPressed");
            Assert.NotNull(window<TAllFriendsListWindow>(game));
            Assert.Contains("nameText \"Maria\"", game.screen());
            askAll(game);

            Assert.Equal(new[] { "10002", "10003" }, FB.sent.Skip(sent).Single().to);
            logInAgain(game);
            Assert.Contains("_userNameText \"Maria Baker\"", game.screen());
            Assert.Contains("_giftNameText \"Sent you groceries\"", game.screen());
            int energy = Game.instance.user.energy;
            game.run("click " + FirstMessage);

            Assert.Equal(energy + 10, Game.instance.user.energy);
            Assert.DoesNotContain("Maria Baker", game.screen());
        }

        /// <summary>Of two friends' helps, the second one taken leaves the first in the messages.</summary>
        [Fact]
        public void TheSecondHelpTakenLeavesTheFirstInTheMessages()
        {
            var game = loggedIn(edit: lowEnergy);
            game.run("click _upPanel.buyEnergyPressed", "click BuyEnergyView(Clone).askEnergyPressed");
            askAll(game);
            logInAgain(game);
            Assert.Contains("Sam Fry", game.screen());

            game.run("click _messagesItemPrefab(Clone)/_blueButton#1", "click MessageWindowView(Clone).closePressed(0)", "wait 1", "click _upPanel.messagesPressed", "wait 1");

            Assert.Contains("Maria Baker", game.screen());
            Assert.DoesNotContain("Sam Fry", game.screen());
        }

        /// <summary>The unlock window asks the friends; their help fills the unlock's slots.</summary>
        [Fact]
        public void FriendsAskedForAnUnlockHelpAndTheirHelpFillsItsSlots()
        {
            var game = loggedIn(5);
            game.run("click TMapView(Clone)/prefab(Clone)", "click UnlockEpisodeView(Clone).askFriend");
            Assert.NotNull(window<TAllFriendsListWindow>(game));
            askAll(game);

            logInAgain(game);
            Assert.Contains("_giftNameText \"Helped you open the way\"", game.screen());
            game.run("click " + FirstMessage);

            Assert.Contains("10002", Game.instance.user.unlocks.Last().ToJson());
        }

        /// <summary>
        /// A friend challenged from the level's start window gets a gift, and gives one back:
        /// taken from the messages with one given in return.
        /// </summary>
        [Fact]
        public void AChallengedFriendsGiftBackIsTakenAndGivenInReturn()
        {
            var game = loggedIn(edit: lowEnergy);
            game.run("click doors3/prefab(Clone).doorClicked", "wait 3", "click _friendItemPrefab(Clone).challengeButtonPressed", "wait 1");
            var gift = FB.sent.Last();
            Assert.Equal("Your friend sent you energy!", gift.message);

            logInAgain(game);
            Assert.Contains("_buttonText \"Get and give\"", game.screen());
            int energy = Game.instance.user.energy;
            game.run("click _messagesItemPrefab(Clone)/_greenButton#0");

            Assert.Equal(energy + 1, Game.instance.user.energy);
            Assert.Equal(gift.to, FB.sent.Last().to);
            Assert.DoesNotContain("Get and give", game.screen());
        }

        /// <summary>A lost level's window lists the friends who scored on that level, with their scores there.</summary>
        [Fact]
        public void ALostLevelListsTheFriendsWhoScoredOnIt()
        {
            var game = loggedIn(4, r => r["i"]["20021"] = JsonMapper.ToObject("{\"c\":1}"));
            game.run("click doors4/prefab(Clone).doorClicked", "wait 8", "click StartLevelView(Clone).playPressed", "wait 3", "wait 100", "wait 12");

            Assert.NotNull(window<FailLevelWindow>(game));
            // Maria's 60 on level 4; not the user's 100 of level 0.
            Assert.Contains("earnCountText \"60\"", game.screen());
            Assert.DoesNotContain("earnCountText \"100\"", game.screen());
        }

        /// <summary>The start window's invite goes to the friends who do not play, and the server hears of it.</summary>
        [Fact]
        public void InviteFromTheStartWindowGoesToTheFriendsWhoDoNotPlay()
        {
            var game = loggedIn();
            int sent = FB.sent.Count;

            game.run("click doors3/prefab(Clone).doorClicked", "wait 3", "click StartLevelView(Clone).invitePressed", "wait 1");

            var invite = FB.sent.Skip(sent).Single();
            Assert.Equal("apprequest", invite.kind);
            Assert.Equal(new[] { "20001", "20002" }, invite.to);
            Assert.Contains(game.log, l => l.EndsWith("/f/r ok"));
        }

        [Fact]
        public void TheBirthdayGreetingShowsFirstAmongTheStartWindows()
        {
            var game = TestGame.returning(r => r["u"]["x"] = 1, g => g.run("click StartScreenView(Clone).StartGame", "wait 2"));

            Assert.NotNull(window<THappyBirthdayWindow>(game));
            Assert.Null(window<TDailyBonusWindow>(game));
            game.run("click GiftFromFriendsView(Clone).getPressed", "wait 1");
            Assert.NotNull(window<TDailyBonusWindow>(game));
        }

        /// <summary>A win at the level where a friend stands shows the beat-a-friend window.</summary>
        [Fact]
        public void AWinAtTheLevelWhereAFriendStandsShowsBeatAFriend()
        {
            var game = loggedIn(10, r => r["u"]["ul"] = JsonMapper.ToObject("[{\"5\":[1,1,1]},{\"10\":[1,1,1]}]"));
            game.run("click doors0/prefab(Clone).doorClicked", "wait 3", "click StartLevelView(Clone).playPressed", "wait 3");
            kitchenLib.TKitchen.instance.CheatLevelWin();
            game.run("click GirlView(Clone).OnEnterFrameHandler(happy_end)", "wait 3");

            Assert.NotNull(window<TBeatFriend>(game));
        }

        /// <summary>
        /// The menu's login button offers to save the progress for the first login's reward;
        /// connecting logs in and hides the button.
        /// </summary>
        [Fact]
        public void SaveProgressFromTheMenuLogsInAndHidesTheLoginButton()
        {
            var game = new TestGame();
            var social = game.host.container.Resolve<ISocialManager>();
            game.run("wait 2", "click _fbLoginButton");
            Assert.Contains("_rewardCount \"x5\"", game.screen());

            game.run("click SaveProgressView(Clone).connectPressed", "wait 2");

            Assert.True(social.isLoggedIn);
            Assert.Null(window<TSaveProgress>(game));
            Assert.DoesNotContain("_fbLoginButton", game.screen());
        }

        [Fact]
        public void InviteWhileLoggedOutSendsNothing()
        {
            var game = new TestGame();
            int before = FB.sent.Count;

            game.run("wait 2", "click _upPanel.buyEnergyPressed", "click BuyEnergyView(Clone).askEnergyPressed");
            Assert.NotNull(window<FbInviteFriendsWindow>(game));
            game.run("click FbInviteFriendsWindowView(Clone).invitePressed");

            Assert.Null(window<FbInviteFriendsWindow>(game));
            Assert.Equal(before, FB.sent.Count);
        }
    }
}
