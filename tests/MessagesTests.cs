using System.Linq;
using advertising;
using app;
using Assets.Scripts.ui.DevConsolePopup;
using Engine;
using Engine.Net;
using UnityEngine;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>J22 message boxes, errors and popups; J23 the developer console.</summary>
    public class MessagesTests
    {
        private static IUIManager ui(TestGame game)
        {
            return game.host.container.Resolve<IUIManager>();
        }

        [Fact]
        public void AgreementOpensItsLinksAndIsShownOnce()
        {
            var game = new TestGame();
            Assert.NotNull(ui(game).findWindow(typeof(AgreementPopupWindow)));
            Application.openedUrls.Clear();

            game.run("click AgreementPopupView(Clone).termsPressed", "click AgreementPopupView(Clone).privacyPressed",
                "click AgreementPopupView(Clone).closePressed");

            Assert.Equal(new[] { "https://www.brivirio.ru/downloads/terms_of_service_en.html",
                "https://www.brivirio.ru/downloads/privacy_policy_en.html" }, Application.openedUrls);
            Assert.Null(ui(game).findWindow(typeof(AgreementPopupWindow)));
            var again = new TestGame(game.dataPath);
            Assert.Null(ui(again).findWindow(typeof(AgreementPopupWindow)));
        }

        [Fact]
        public void OfflineBankButtonShowsNoConnection()
        {
            var game = new TestGame();
            game.run("wait 2");
            Assert.False(Game.instance.isOnline);

            game.run("click _upPanel.goldBankPressed");

            Window wnd = ui(game).findWindow(typeof(NoConnectionWindow));
            bool deviceOnline = game.host.container.Resolve<IReachability>().isOnline();
            Assert.Equal(deviceOnline ? "SERVER_UNREACHABLE_DESCR" : "NO_CONNECTION_DESCR", ((NoConnectionModel)wnd.model).descriptionStringId);
            Assert.Null(ui(game).findWindow(typeof(BankNPayWindow)));
            game.run("click NoConnectionView(Clone).closePressed");
            Assert.Null(ui(game).findWindow(typeof(NoConnectionWindow)));
        }

        [Theory]
        [InlineData("errorCode: 112", true)]
        [InlineData("errorCode: 5", false)]
        [InlineData("Name or service not known", false)]
        public void HttpErrorOffersARetryOnlyForManySessions(string error, bool boxShown)
        {
            var game = new TestGame();
            game.run("wait 2");

            game.host.container.Resolve<IHTTPService>().onError(error);

            Window box = ui(game).findWindow(typeof(TMessageBoxWindow));
            Assert.Equal(boxShown, box != null);
            if (!boxShown)
                return;
            var model = (MessageBoxModel)box.model;
            Assert.Equal(Game.instance.getText("ERROR") + ": 112", model.title);
            Assert.Equal(Game.instance.getText("MULTISESSION_BUTTON"), model.closeButtonText);
            game.run("click MessageBoxView(Clone).nextPressed");
            Assert.Null(ui(game).findWindow(typeof(TMessageBoxWindow)));
            Assert.NotNull(ui(game).findWindow(typeof(NoConnectionWindow)));
        }

        [Theory]
        [InlineData("closePressed", false, "cancel")]
        [InlineData("nextPressed", true, "ok")]
        public void MessageBoxHandsThePressedButtonBack(string button, bool disableClose, string expected)
        {
            var game = new TestGame();
            object result = null;
            Window box = ui(game).showWindow(typeof(TMessageBoxWindow), -1, (w, r) => result = r).setData("T", "M", null);
            ((IMessageBoxModel)box.model).disableClose = disableClose;
            Assert.Equal(Game.instance.getText("CLOSE_TEXT"), ((MessageBoxModel)box.model).closeButtonText);

            game.run("click MessageBoxView(Clone)." + button);

            Assert.Equal(expected, result);
            Assert.Equal(disableClose, ui(game).findWindow(typeof(TMessageBoxWindow)) != null);
        }

        [Fact]
        public void ErrorPopupAndOfferWallPopupClose()
        {
            var game = new TestGame();
            Window error = ui(game).showWindow(typeof(ErrorPopupWindow)).setData(new object[] { "AUTH" });
            Assert.Equal("AUTH", ((ErrorPopupModel)error.model).error);
            game.run("click ErrorPopupView(Clone).closePressed");
            Assert.Null(ui(game).findWindow(typeof(ErrorPopupWindow)));

            game.host.container.Resolve<AdsViewController>().showDeferredRewardWindow();
            Assert.NotNull(ui(game).findWindow(typeof(AdOfferWallClosePopupWindow)));
            game.run("click AdOfferWallClosePopupView(Clone).closePressed");
            Assert.Null(ui(game).findWindow(typeof(AdOfferWallClosePopupWindow)));
        }

        [Fact]
        public void WarningUpdateCountsDownAndCloses()
        {
            var game = new TestGame();
            Window wnd = ui(game).showWindow(typeof(WarningUpdateWindow));
            ((IWarningUpdateModel)wnd.model).seconds = 2;
            var view = (TWarningUpdateView)wnd.view;

            game.run("wait 0.5");
            Assert.Equal("0:00:02", view.timerTextField.text);
            game.run("wait 2");
            Assert.NotNull(ui(game).findWindow(typeof(WarningUpdateWindow)));
            game.run("wait 1");
            Assert.Null(ui(game).findWindow(typeof(WarningUpdateWindow)));
        }

        [Fact]
        public void DevConsoleHostListChoosesTheServerAddress()
        {
            var game = new TestGame();
            game.run("click DeveloperButtonActivator.showDevConsolePopup");
            Window wnd = ui(game).findWindow(typeof(DevConsolePopupWindow));
            var model = (DevConsolePopupModel)wnd.model;
            Assert.Equal(new[] { "dev", "prod", "test2" }, model.hosts.Select(h => h.name));
            Assert.DoesNotContain(model.hosts, h => h.isActive);

            // A row of the list, as the view's host list makes it.
            var row = Object.Instantiate(Resources.BuildPrefab(typeof(HostsItemView), "HostsItemView")).GetComponent<HostsItemView>();
            row.init(model.hosts[1], (DevConsoleView)wnd.view);
            Assert.Equal("prod: https://prod.game.example", row.text.text);
            row.onChanged();
            Assert.Equal("https://api.game.example", game.host.container.Resolve<FlashVars>().getVar(FlashVars.REQUEST_URL).ToString());
            row.toggle.isOn = true;
            row.onChanged();

            Assert.Equal("https://prod.game.example", game.host.container.Resolve<FlashVars>().getVar(FlashVars.REQUEST_URL).ToString());
            Assert.True(model.hosts[1].isActive);
            Assert.Contains("https://prod.game.example", LocalDataManager.getPrefsData(LocalDataManager.FV_KEY));
            // Opened again, the console reads the saved list and marks the host the address starts with.
            game.run("click DevConsoleView(Clone).closePressed", "click DeveloperButtonActivator.showDevConsolePopup");
            var hosts = ((DevConsolePopupModel)ui(game).findWindow(typeof(DevConsolePopupWindow)).model).hosts;
            Assert.Equal(new[] { false, true, false }, hosts.Select(h => h.isActive));
        }

        [Theory]
        [InlineData("addResource", 100, 2300)]
        [InlineData("setResource", 100, 100)]
        [InlineData("addResource", 0, 2200)]
        [InlineData("setResource", 0, 2200)]
        public void DevConsoleChangesGoldOnBothSides(string command, int amount, int expected)
        {
            var game = new TestGame();
            game.run("click DeveloperButtonActivator.showDevConsolePopup");
            ((DevConsolePopupModel)ui(game).findWindow(typeof(DevConsolePopupWindow)).model).goldToAdd = amount;

            game.run("click DevConsoleView(Clone)." + command + "(gold)");

            Assert.Equal(expected, Game.instance.user.gold);
            Assert.Equal(expected, Server.LocalServer.instance.user.getGold());
        }
    }
}
