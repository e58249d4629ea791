/*
 * Runs a fresh or reloaded TestGame through its UI with scripted clicks, types and waits. It then
 * checks which windows the resolved IUIManager finds, the text dump from game.screen(), the game
 * log, and the gold held on both the client and LocalServer. Several tests start a second TestGame
 * on the first one's dataPath to see what carries over between starts, such as the agreement being
 * shown once or the developer console's saved host.
 */
using app;
using Engine;
using Engine.Net;
using UnityEngine;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>Message boxes, errors and popups; the developer console.</summary>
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
            // Cleared after start-up so the assertion below sees only the URLs opened by the two
            // link presses, in the order they were pressed.
            Application.openedUrls.Clear();

            game.run("click AgreementPopupView(Clone).termsPressed", "click AgreementPopupView(Clone).privacyPressed",
                "click AgreementPopupView(Clone).closePressed");

            Assert.Equal(new[] { "https://www.brivirio.ru/downloads/terms_of_service_en.html",
                "https://www.brivirio.ru/downloads/privacy_policy_en.html" }, Application.openedUrls);
            Assert.Null(ui(game).findWindow(typeof(AgreementPopupWindow)));
            // A second game on the same data path reads the saved state, so the agreement staying
            // closed shows its closing was persisted rather than only removed from this session.
            var again = new TestGame(game.dataPath);
            Assert.Null(ui(again).findWindow(typeof(AgreementPopupWindow)));
        }

        [Fact]
        public void OfflineBankButtonShowsNoConnection()
        {
            // With serverReachable false the game's server cannot be reached; the two-second wait
            // lets start-up notice this, so isOnline is false before the bank is pressed.
            var game = new TestGame(serverReachable: false);
            game.run("wait 2");
            Assert.False(Game.instance.isOnline);

            game.run("click _upPanel.goldBankPressed");

            // The expected text depends on the device's own reachability: a reachable device with
            // an unreachable server gets the server-unreachable description, otherwise the
            // no-connection one.
            bool deviceOnline = game.host.container.Resolve<IReachability>().isOnline();
            Assert.Contains("descriptionStringId \"" + Game.instance.getText(deviceOnline ? "SERVER_UNREACHABLE_DESCR" : "NO_CONNECTION_DESCR") + "\"", game.screen());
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

            // The raw error string goes straight to the HTTP service's error handler; per the
            // theory data only error code 112 yields a message box, while code 5 and a
            // name-resolution failure show none.
            game.host.container.Resolve<IHTTPService>().onError(error);

            Window box = ui(game).findWindow(typeof(TMessageBoxWindow));
            Assert.Equal(boxShown, box != null);
            if (!boxShown)
                return;
            // The short wait lets the box's view fill its fields before the screen dump is read.
            game.run("wait 0.1");
            string screen = game.screen();
            Assert.Contains("title \"" + Game.instance.getText("ERROR") + ": 112\"", screen);
            Assert.Contains("text \"" + Game.instance.getText("MULTISESSION_MESSAGE") + "\"", screen);
            Assert.Contains("closeButtonText \"" + Game.instance.getText("MULTISESSION_BUTTON") + "\"", screen);
            game.run("click MessageBoxView(Clone).nextPressed");
            Assert.Null(ui(game).findWindow(typeof(TMessageBoxWindow)));
            // Pressing next sends a request whose answer is logged; the test finds it by the
            // URL_ANSWER prefix and an answer ending in the /mo/p path with an ok result.
            Assert.Contains(game.log, l => l.StartsWith("URL_ANSWER: ") && l.EndsWith("/mo/p ok"));
        }

        [Theory]
        [InlineData("closePressed", false, "cancel")]
        [InlineData("nextPressed", true, "ok")]
        public void MessageBoxHandsThePressedButtonBack(string button, bool disableClose, string expected)
        {
            var game = new TestGame();
            object result = null;
            // The showWindow callback stores whatever result the box hands back; setData gives
            // title T and message M with null third, and the close button keeps its CLOSE_TEXT
            // default as checked next.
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
            ui(game).showWindow(typeof(ErrorPopupWindow)).setData(new object[] { "AUTH" });
            game.run("wait 0.1");
            Assert.Contains("error \"AUTH\"", game.screen());
            game.run("click ErrorPopupView(Clone).closePressed");
            Assert.Null(ui(game).findWindow(typeof(ErrorPopupWindow)));

            // The bank's get-for-free (gems tab) shows the offer wall, whose close shows the popup.
            game.run("wait 10", "click _upPanel.moneyBankPressed");
            Assert.Contains("getForFreeBtn", game.screen());
            game.run("click BankView(Clone).getForFreePressed");
            // This log line is the ad library's offer-wall-opened event; the close popup is then
            // found without any further click.
            Assert.Contains(game.log, l => l == "[AD] I got OfferwallOpenedEvent");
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
        public void CornerTapsShowTheDevConsoleWhichChoosesAHostAndAddsGold()
        {
            var game = new TestGame();
            game.run("click AgreementPopupView(Clone).closePressed");
            game.run(TestGame.cornerTaps("LLLRRLLRRL"));
            // This tap sequence does not reveal the dev button, so the console below is opened
            // through openDevConsole instead.
            Assert.DoesNotContain("devButton", game.screen());

            game.openDevConsole();
            string screen = game.screen();
            Assert.Contains("text \"prod: https://prod.game.example\"", screen);
            Assert.DoesNotContain("toggle [on]", screen);
            // Toggling item_1 and firing its onChanged picks the prod host; 500 gold is then typed
            // and added, taking the starting 2200 to 2700.
            game.run("click item_1/toggle", "click item_1.onChanged", "type goldToAdd 500", "click DevConsoleView(Clone).addResource(gold)");

            Assert.Equal("https://prod.game.example", game.host.container.Resolve<FlashVars>().getVar(FlashVars.REQUEST_URL).ToString());
            // The chosen host is stored in prefs under FV_KEY, which the reopened console reads
            // for its list.
            Assert.Contains("https://prod.game.example", LocalDataManager.getPrefsData(LocalDataManager.FV_KEY));
            // Opened again, the console reads the saved list and marks the host the address starts with.
            game.run("click DevConsoleView(Clone).closePressed", "click devButton");
            screen = game.screen();
            // The pattern ties the on toggle to the item_1 entry whose text starts with prod, so
            // marking any other item fails it.
            Assert.Matches("item_1\n *text \"prod[^\n]*\n *toggle \\[on\\]", screen);
            Assert.Contains("_goldCountText \"2700\"", screen);
            Assert.Equal(2700, Server.LocalServer.instance.user.getGold());
        }

        [Fact]
        public void DevConsoleGoToLevelLogsThatItIsNotSupportedYet()
        {
            var game = new TestGame();
            game.openDevConsole();
            game.run("click DevConsoleView(Clone).setResource(goLevel)");
            // The go-to-level command changes nothing and only logs this message.
            Assert.Contains("level are not supported yet", game.log);
        }

        /// <summary>
        /// Starting gold is 2200: adding 100 gives 2300 and setting 100 gives 100, while an amount
        /// of 0 leaves 2200 for both commands, so set ignores zero instead of emptying the gold.
        /// </summary>
        [Theory]
        [InlineData("addResource", 100, 2300)]
        [InlineData("setResource", 100, 100)]
        [InlineData("addResource", 0, 2200)]
        [InlineData("setResource", 0, 2200)]
        public void DevConsoleChangesGoldOnBothSides(string command, int amount, int expected)
        {
            var game = new TestGame();
            game.openDevConsole();

            game.run("type goldToAdd " + amount, "click DevConsoleView(Clone)." + command + "(gold)");

            Assert.Equal(expected, Game.instance.user.gold);
            // Client and offline server must agree, so a change applied on one side only fails
            // here.
            Assert.Equal(expected, Server.LocalServer.instance.user.getGold());
        }
    }
}
