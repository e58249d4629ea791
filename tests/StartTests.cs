using app;
using Engine;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>The start, from the host through login to the menu scene, online with the game server's stand-in.</summary>
    public class StartTests
    {
        [Fact]
        public void NewUserIsAuthorizedAndReachesTheMenu()
        {
            var game = new TestGame();

            Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.NotNull(Game.instance.user);
            Assert.Equal(2200, Game.instance.user.gold);
            Assert.Equal(50, Game.instance.user.energy);
            game.run("wait 20");
            Assert.True(Game.instance.isOnline);
        }

        [Fact]
        public void ReturningUserSeesTheStartScreen()
        {
            var first = new TestGame();

            var second = new TestGame(first.dataPath);

            var uiManager = second.host.container.Resolve<IUIManager>();
            Assert.NotNull(uiManager.findWindow(typeof(TStartScreenWindow)));
            Assert.NotNull(uiManager.findWindow(typeof(AgreementPopupWindow)));
            Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// The login answer's ended-tournament results ("to", "uto") open the result window after
        /// the daily bonus, the player placed by score among the listed players.
        /// </summary>
        [Fact]
        public void ReturningUserWithEndedTournamentResultsSeesThem()
        {
            var game = TestGame.returning(r =>
            {
                r["to"] = LitJson.JsonMapper.ToObject("[{\"u\":\"7\",\"n\":\"Ann\",\"s\":30,\"p\":1},{\"u\":\"8\",\"n\":\"Bob\",\"s\":3,\"p\":2}]");
                r["uto"] = LitJson.JsonMapper.ToObject("{\"p\":2}");
                r["u"]["tr"] = 12;
            });
            string screen = game.screen();

            Assert.NotNull(game.host.container.Resolve<IUIManager>().findWindow(typeof(ResultTourneyWindow)));
            Assert.Contains("_nameText \"Ann\"", screen);
            Assert.Matches("_placeText \"2\"\\s+_nameText\\s+_scoreText \"12\"", screen);
            game.run("click ResultTourneyView(Clone)/_closeButton");
            Assert.Null(game.host.container.Resolve<IUIManager>().findWindow(typeof(ResultTourneyWindow)));
        }

        /// <summary>
        /// The login answer's seconds before the game's update ("su") open a warning that counts
        /// them down and then closes.
        /// </summary>
        [Fact]
        public void ReturningUserIsWarnedOfTheComingUpdate()
        {
            var game = TestGame.returning(r => r["su"] = 3);

            Assert.NotNull(game.host.container.Resolve<IUIManager>().findWindow(typeof(WarningUpdateWindow)));
            Assert.Contains("timerTextField \"0:00:03\"", game.screen());
            game.run("wait 4");
            Assert.Null(game.host.container.Resolve<IUIManager>().findWindow(typeof(WarningUpdateWindow)));
        }
    }
}
