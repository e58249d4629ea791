using System;
using System.Linq;
using System.Reflection;
using app;
using Engine;
using Facebook.Unity;
using Social;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>
    /// J18 and J19, Facebook sign-in and friends, with the game server's stand-in: the social
    /// network is initialized after the start's data update (Game.updateData).
    /// </summary>
    public class SocialTests
    {
        private const string LoginToggle = "StartScreenView(Clone).ToggleLogInLogOut";

        private static ISocialManager connected(TestGame game)
        {
            var social = game.host.container.Resolve<ISocialManager>();
            game.run("wait 2", "click " + LoginToggle, "wait 2");
            return social;
        }

        private static Window window<T>(TestGame game)
        {
            return game.host.container.Resolve<IUIManager>().findWindow(typeof(T));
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

        [Fact]
        public void ConnectLoadsProfileAndFriendsAndLogOutShowsTheNotice()
        {
            var game = new TestGame();
            try
            {
                var social = connected(game);

                Assert.True(social.isLoggedIn);
                Assert.Equal("10001", ProfileSocial.getFBuserId());
                Assert.Equal(new[] { "10002", "10003", "20001", "20002" }, ProfileSocial.getIds());
                // No one listens to OnFriendsLoaded until TFriends exists, so the load does not count.
                Assert.False(social.isFriendsLoaded);
                Assert.NotNull(window<TFirstFBConnectWindow>(game));
                Assert.Contains("RewardTxt \"x", game.screen());

                game.run("click FirstFBConnectView(Clone).closePressed", "click " + LoginToggle);

                Assert.Null(window<TFirstFBConnectWindow>(game));
                Assert.False(FB.IsLoggedIn);
                Assert.NotNull(window<TFBLogOutWindow>(game));
                Assert.Contains("MessageTxt \"You have logged out of Facebook.\"", game.screen());
            }
            finally
            {
                FB.LogOut();
            }
        }

        [Fact]
        public void InviteFromTheEnergyWindowIsRecordedForTheInvitableFriends()
        {
            var game = new TestGame();
            try
            {
                connected(game);
                int before = FB.sent.Count;

                game.run("click FirstFBConnectView(Clone).closePressed", "click _upPanel.buyEnergyPressed",
                    "click BuyEnergyView(Clone).askEnergyPressed");
                // The game server never answered the friends request, so there are no app friends
                // and asking for energy offers the invite instead of the friends list.
                Assert.NotNull(window<FbInviteFriendsWindow>(game));
                game.run("click FbInviteFriendsWindowView(Clone).invitePressed");

                Assert.Null(window<FbInviteFriendsWindow>(game));
                var invite = FB.sent.Skip(before).Single();
                Assert.Equal("apprequest", invite.kind);
                Assert.Equal(new[] { "20001", "20002" }, invite.to);
            }
            finally
            {
                FB.LogOut();
            }
        }

        /// <summary>
        /// The menu's login button offers to save the progress for the first login's reward;
        /// connecting logs in and hides the button.
        /// </summary>
        [Fact]
        public void SaveProgressFromTheMenuLogsInAndHidesTheLoginButton()
        {
            var game = new TestGame();
            try
            {
                var social = game.host.container.Resolve<ISocialManager>();
                game.run("wait 2", "click _fbLoginButton");
                Assert.Contains("_rewardCount \"x5\"", game.screen());

                game.run("click SaveProgressView(Clone).connectPressed", "wait 2");

                Assert.True(social.isLoggedIn);
                Assert.Null(window<TSaveProgress>(game));
                Assert.DoesNotContain("_fbLoginButton", game.screen());
            }
            finally
            {
                FB.LogOut();
            }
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
