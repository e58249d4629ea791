using app;
using Engine;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>J1: the start, from the host through login to the menu scene, offline.</summary>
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
    }
}
