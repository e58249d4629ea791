/*
 * Drives whole game sessions through TestGame, whose run takes text commands ("click" on a named
 * object or handler, "wait" for seconds) and whose screen and log give the visible texts and the
 * game's log lines to assert on. Persistence is checked by building a second TestGame on the first
 * one's dataPath, which starts the game again from what the first saved. Services come from the
 * host's container. Game.instance is read right after a TestGame is built, so each check sees the
 * game that construction started.
 */
using System.IO;
using System.Linq;
using app;
using Engine;
using Engine.Localization;
using Net;
using UnityEngine;
using utils;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>Settings, languages and progress transfer; the first-level tutorial.</summary>
    public class SettingsTests
    {
        /// <summary>
        /// Closes the agreement popup that a fresh game opens first. Most runs on new data start
        /// with it; restarted games here skip it.
        /// </summary>
        private const string CloseAgreement = "click AgreementPopupView(Clone).closePressed";

        private static IUIManager ui(TestGame game)
        {
            return game.host.container.Resolve<IUIManager>();
        }

        /// <summary>
        /// True when any active object in the running host has exactly this name. The sound and
        /// music checks use it to tell the on and off objects apart.
        /// </summary>
        private static bool shown(string name)
        {
            return KitchenHost.GameHost.activeObjects().Any(go => go.name == name);
        }

        [Fact]
        public void SoundAndMusicSwitchesAreKeptAfterARestart()
        {
            var game = new TestGame();
            game.run(CloseAgreement, "click _upPanel.settingsPressed",
                "click SettingsWindowView(Clone).soundPressed", "click SettingsWindowView(Clone).musicPressed");

            // Each switch was pressed once from on, so only the off objects are active.
            Assert.True(shown("soundOff") && shown("musicOff"));
            Assert.False(shown("soundOn") || shown("musicOn"));

            // The start screen's own settings buttons already show off before the settings window
            // is opened again.
            var again = new TestGame(game.dataPath);
            Assert.True(shown("_btSettingsSoundOff") && shown("_btSettingsMusicOff"));
            again.run("click _upPanel.settingsPressed");
            Assert.True(shown("soundOff") && shown("musicOff"));
            // The sound service itself is off, not just its button.
            Assert.False(again.host.container.Resolve<TSounds>().soundsOn);
        }

        [Fact]
        public void ChosenLanguageChangesTheTextsAndIsKept()
        {
            var game = new TestGame();
            game.run(CloseAgreement, "click _upPanel.settingsPressed", "click SettingsWindowView(Clone).langPressed");
            string langs = game.screen();
            Assert.Contains("\"English\"", langs);
            Assert.Contains("\"Русский\"", langs);
            // The login button still reads in English here, giving the baseline for the text
            // change checked after the choice.
            Assert.Contains("connectFB [button] \"Log in\"", langs);

            // Clicking the language item switches to "ru", as the checks after the restart
            // confirm.
            game.run("click langItemView(Clone).langPressed");

            // Choosing a language closes the language window and the settings with it.
            Assert.Null(ui(game).findWindow(typeof(LangsWindow)));
            Assert.Null(ui(game).findWindow(typeof(SettingsWindow)));
            game.run("click _upPanel.settingsPressed");
            Assert.Contains("connectFB [button] \"Войти\"", game.screen());

            var again = new TestGame(game.dataPath);
            // Both the stored language code and the localized LOGIN text survive the restart.
            Assert.Equal("ru", again.host.container.Resolve<ILanguageSource>().activeLanguage);
            Assert.Equal("Войти", again.host.container.Resolve<ILocalization>()["LOGIN"]);
        }

        [Fact]
        public void CommunityOpensTheGroupAndClosesSettingsOnce()
        {
            var game = new TestGame();
            game.run(CloseAgreement, "click _upPanel.settingsPressed");
            // Cleared so the comparison sees only the URL opened by the community click.
            Application.openedUrls.Clear();
            // Log lines written before the click are skipped. A "window not found" line after the
            // click would count as a second close of the settings window, which is already gone.
            int logged = game.log.Count;

            game.run("click SettingsWindowView(Clone).communityPressed");

            Assert.Equal(new[] { "https://www.facebook.com/example-community" }, Application.openedUrls);
            Assert.Null(ui(game).findWindow(typeof(SettingsWindow)));
            Assert.DoesNotContain(game.log.Skip(logged), l => l.Contains("window not found"));
        }

        [Fact]
        public void CopiedProgressIsBroughtBackOnAnotherDevice()
        {
            string clipboard = Path.GetTempFileName();
            var game = new TestGame(clipboard: clipboard);
            // A fresh game has no gf1 checkpoint, so its value after the copy can only come from
            // the server update below.
            Assert.False(Game.instance.user.tutorialState.hasOwnProperty("gf1"));
            // Marks the gf1 checkpoint as done (1) through the server facade, which the progress
            // copy then has to carry.
            game.host.container.Resolve<IServerFacade>().tutorialUpdate(null, null, "{\"gf1\":1}");
            game.run(CloseAgreement);
            game.openDevConsole();
            game.run("click DevConsoleView(Clone).copyProgressPressed");
            // The clipboard is this temporary file. The copy holds keyed sections, with AI_KEY
            // first and FV_KEY and PROGRESS_KEY each starting a line.
            string copied = File.ReadAllText(clipboard);
            Assert.StartsWith("AI_KEY: {", copied);
            Assert.Contains("\nFV_KEY: {", copied);
            Assert.Contains("\nPROGRESS_KEY: ", copied);

            // A new game given only the same clipboard file, not the first game's data path,
            // stands for the other device. gf1 being 1 there shows the copied progress was read
            // back.
            new TestGame(clipboard: clipboard);
            Assert.Equal(1, (int)Game.instance.user.tutorialState["gf1"]);
        }

        /// <summary>
        /// Each step's hint, going on when its object is clicked: take the corn, cook it in the pot,
        /// take the dish, serve the guest, collect the coins; the last step hides the tutorial.
        /// </summary>
        [Fact]
        public void NewUserIsLedThroughTheFirstLevelAndARestartGoesOn()
        {
            var game = new TestGame();
            game.run(CloseAgreement, "click StartScreenView(Clone).StartGame", "wait 3");
            // STEP = 101 is logged for the first tutorial step. Each hint below appears only after
            // the click and wait that finish the step before it.
            Assert.Contains("STEP = 101", game.log);
            Assert.Contains("_tooltipText \"A guest has come! Let's cook what they ordered.\"", game.screen());

            game.run("click TutorialView(Clone).OnNextButtonClick", "wait 1");
            Assert.Contains("\"Tap the corn to take it.\"", game.screen());
            game.run("click item4", "wait 1");
            Assert.Contains("\"Put the corn into the pot.\"", game.screen());
            // The same pot receiver is clicked twice: once to put the corn in, and once after the
            // 10-second cook to take the dish out.
            game.run("click pot_20001_20002_20003_20004_/clickReciever", "wait 10");
            Assert.Contains("\"The corn is ready! Tap it to take it.\"", game.screen());
            game.run("click pot_20001_20002_20003_20004_/clickReciever", "wait 2");
            Assert.Contains("\"Serve the dish to the guest.\"", game.screen());
            game.run("click GuestView(Clone).onClick", "wait 3");
            Assert.Contains("\"Collect your coins!\"", game.screen());
            game.run("click PicGoldSmall(Clone)", "wait 2");
            // Collecting the coins reaches step 108, which hides the tutorial view.
            Assert.Contains("STEP = 108", game.log);
            Assert.False(shown("TutorialView(Clone)"));

            // The steps shown are kept by the local server (the last, hidden one is not sent): a
            // restart goes on with the unfinished checkpoint (its level starts again) and records
            // no step twice.
            const string kept = "[101,102,103,104,105,106,107]";
            var again = new TestGame(game.dataPath);
            // The seven steps 101 to 107 are stored, and 108 is not.
            Assert.Equal(kept, Game.instance.user.tutorialState["gf1"].ToJson());
            again.run("click StartScreenView(Clone).StartGame", "wait 3");
            Assert.Contains("STEP = 101", again.log);
            // Starting again logs step 101 anew but leaves the stored list unchanged.
            Assert.Equal(kept, Game.instance.user.tutorialState["gf1"].ToJson());
        }

        /// <summary>Signed in, the progress goes to the game server as soon as the flash vars come.</summary>
        [Fact]
        public void SignedInProgressIsSynchronisedWithTheServer()
        {
            var game = new TestGame();
            try
            {
                game.run("click StartScreenView(Clone).ToggleLogInLogOut", "wait 2");

                Assert.Contains("[ PROGRESS SYNC SUCCESS ]", game.log);
                // The local game server's state file in the data path holds user 10001, with level
                // "0" and a progress JSON whose u.e is 50.
                var state = LitJson.JsonMapper.ToObject(File.ReadAllText(Path.Combine(game.dataPath, "gameserver.json")));
                Assert.Equal("0", (string)state["users"]["10001"]["level"]);
                Assert.Equal(50, (int)LitJson.JsonMapper.ToObject((string)state["users"]["10001"]["progress"])["u"]["e"]);
            }
            finally
            {
                // Logging out in finally keeps the sign-in from carrying into other tests, even
                // when an assertion fails.
                Facebook.Unity.FB.LogOut();
            }
        }

        [Fact]
        public void OpenedPostCostsItsKeysAndIsKept()
        {
            var game = new TestGame();
            // The 15 keys added on the local server are down to 5 after one post open.
            Server.LocalServer.instance.user.addKeys(15);

            game.host.container.Resolve<IServerFacade>().postOpen(null, null, 0);

            Assert.Equal(5, Server.LocalServer.instance.user.getKeys());
            // byePostCount is read from the restarted user, so it reflects what the first game
            // saved.
            new TestGame(game.dataPath);
            Assert.Equal(0, ((Models.MUser)Game.instance.user).byePostCount());
        }

        /// <summary>
        /// No tutorial when the developer console switches it off (the start screen then leads to
        /// the start windows, not into level 0) or when its checkpoint is marked done (1).
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NoTutorialWhenSwitchedOffOrDone(bool checkpointDone)
        {
            var game = new TestGame();
            // The done case writes gf1 = 1 and restarts on the same data so the new game loads it.
            // The off case switches the tutorial off in the developer console instead.
            if (checkpointDone)
            {
                game.host.container.Resolve<IServerFacade>().tutorialUpdate(null, null, "{\"gf1\":1}");
                game = new TestGame(game.dataPath);
            }
            else
            {
                game.run(CloseAgreement);
                game.openDevConsole();
                // The toggle is applied with setTutorialStatePressed before the console closes.
                // Only then does enableTutorial read false.
                game.run("click _tutorialToggle",
                    "click DevConsoleView(Clone).setTutorialStatePressed", "click DevConsoleView(Clone).closePressed");
                Assert.False(Game.instance.enableTutorial);
            }

            game.run("click StartScreenView(Clone).StartGame", "wait 3");

            // Only the done case enters the kitchen and logs START KITCHEN. With the tutorial
            // switched off, the start screen leads to the start windows instead. Neither case logs
            // a tutorial step.
            Assert.Equal(checkpointDone, game.log.Any(l => l.StartsWith("START KITCHEN")));
            Assert.DoesNotContain(game.log, l => l.StartsWith("STEP = "));
        }
    }
}
