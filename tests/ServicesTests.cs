/*
 * Checks the game's supporting services against a TestGame and the fakes it exposes. These are log
 * files under the data path's cache folder and their upload at the next start, the log codecs and
 * stack-trace writer, resource log lines, rewarded ads through the developer console, and the
 * install report kept in gameserver.json. AppsFlyer events, item statistics subtypes and scheduled
 * notifications are covered too. Log and install tests start a second game on the same dataPath to
 * see what the first session left behind.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using analytics;
using Engine;
using LogSupport;
using UnityEngine;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>Logs, ads, analytics and push notifications.</summary>
    public class ServicesTests
    {
        private static string logOf(string dataPath, string folder)
        {
            string dir = Path.Combine(dataPath, "cache", folder);
            // Returns the text of the .log file in cache/folder that comes last when the names are
            // sorted.
            return File.ReadAllText(Directory.GetFiles(dir, "*.log").OrderBy(f => f).Last());
        }

        [Fact]
        public void TheGameWritesItsLogsAndSendsTheQueuedOneAtTheNextStart()
        {
            // offline: the unreachable server's errors go into the log
            var first = new TestGame(serverReachable: false);
            PlayerLoop.quit();
            string full = logOf(first.dataPath, "logs");
            // Each entry starts with a counter, its kind and elapsed milliseconds on one line; the
            // first is the Application entry, optionally preceded by two blank lines.
            Assert.Matches(@"^(\n\n)?[0-9]+\(Log\), 0ms:\nApplication:", full);
            Assert.Contains("STACKTRACE_NEW", full);
            Assert.Contains("User's currency  balance, money = 0, gold = 2200, keys = 0, energy = 50", logOf(first.dataPath, "resLogs"));
            // Single: the session wrote exactly one main log file, and logConfig.json lists its
            // name as queued.
            string firstLog = Directory.GetFiles(Path.Combine(first.dataPath, "cache", "logs"), "*.log").Single();
            // an error of the session queued its log for upload
            Assert.Contains(Path.GetFileName(firstLog), File.ReadAllText(Path.Combine(first.dataPath, "cache", "logs", "logConfig.json")));

            // Waiting a second gives the next session's log file a different name from the first.
            System.Threading.Thread.Sleep(1000); // log files are named by the second
            // At the next start the queued file is named in the log and posted to /mo/lo; once the
            // server takes it the local file is deleted and its name appears in the server's saved
            // state.
            var messages = new TestGame(first.dataPath).log;
            Assert.Contains("FILE: " + Path.GetFileName(firstLog), messages);
            Assert.Contains(messages, m => m.StartsWith("URL_REQUEST: POST ") && m.EndsWith("/mo/lo"));
            // the server took it: it leaves the queue
            Assert.False(File.Exists(firstLog));
            Assert.Contains(Path.GetFileNameWithoutExtension(firstLog), File.ReadAllText(Path.Combine(first.dataPath, "gameserver.json")));
        }

        [Theory]
        [InlineData(typeof(LogCodecText))]
        [InlineData(typeof(LogCodecZ))]
        public void CodecsReadBackEveryLineAcrossFlushes(Type codecType)
        {
            // Both codecs must return every written line in order, however the content is stored.
            var codec = (LogCodec)Activator.CreateInstance(codecType);
            // A new temp folder for each run keeps files from earlier runs out of the read.
            string file = Path.Combine(Path.GetTempPath(), "kitchen-codec-" + Guid.NewGuid().ToString("N"), "a.log");
            codec.init(file);
            var trace = new StacktraceWriter(file, codec);
            var expected = new List<string>();
            // 130 plain lines fill entries 0 to 129 ahead of the trace markers.
            for (int i = 0; i < 130; i++)
            {
                codec.write(file, "line " + i);
                expected.Add("line " + i);
            }
            string stack = "at Some.Method() " + Guid.NewGuid();
            // The first trace writes STACKTRACE_NEW and its text (entries 130 and 131), the repeat
            // writes only STACKTRACE_INDEX with a number (entry 132), and the empty trace writes
            // STACKTRACE_EMPTY (entry 133); the trailing newline leaves a last empty element.
            trace.writeStacktrace(stack);
            trace.writeStacktrace(stack);
            trace.writeStacktrace("");
            // Flushing twice must neither duplicate nor lose content.
            codec.flush(file);
            codec.flush(file);

            string[] lines = codec.getContent(file).Split(Environment.NewLine);
            // each trace is written once, then by its index
            Assert.Equal(expected.Concat(new[] { "STACKTRACE_NEW", stack, lines[132], "STACKTRACE_EMPTY", "" }), lines);
            Assert.Matches("^STACKTRACE_INDEX [0-9]+$", lines[132]);
        }

        [Fact]
        public void ResourceChangesBecomeOneLogLine()
        {
            var parser = new UserResourcesParser();
            // Each change becomes one readable line: an add names the operation, resource and
            // amount, and a level end turns s 0 into lose.
            Assert.Equal("add gold : 50", parser.parse(50, LocalDataManager.ResourseType.GOLD, LocalDataManager.OperationType.ADD));
            Assert.Equal("Level start id = 3", parser.parse(new Dictionary<string, object> { { "l", 3 }, { "i", string.Empty } },
                LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.LEVEL_START));
            Assert.Equal("Level end id = 3, earned gold = 120, status = lose, hearts count = 2", parser.parse(new Dictionary<string, object> { { "l", 3 }, { "g", 120 }, { "s", 0 }, { "h", 2 } },
                LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.LEVEL_END));
        }

        [Fact]
        public void TheDevConsolesRewardedVideosPayTheirRewards()
        {
            var game = new TestGame();
            var ui = game.host.container.Resolve<IUIManager>();
            // the ads tab's rewarded video goes through lobby_icon (the wheel), then level_complete
            game.run("click AgreementPopupView(Clone).closePressed");
            game.openDevConsole();
            game.run("click DevConsoleView(Clone).adsTabPressed", "click DevConsoleView(Clone).showIncentivizedAdPressed");
            Assert.NotNull(ui.findWindow(typeof(FortuneWheelPopupWindow)));

            DevToDev.Analytics.events.Clear();
            // After the first video opened the wheel, the second logs exactly one start and one
            // reward event for Ads_Type_4 and pays 50 gold, 2200 to 2250, on client and server.
            game.run("click DevConsoleView(Clone).showIncentivizedAdPressed", "click ChiefRewardPopupView(Clone).closePressed");
            Assert.Equal(new[] { "CustomEvent(Ads_Type_4, {ads_start=1})", "CustomEvent(Ads_Type_4, {ads_reward=1})" },
                DevToDev.Analytics.events.Select(e => e.ToString()).Where(e => e.Contains("Ads_Type")));
            Assert.Equal(2250, app.Game.instance.user.gold);
            Assert.Equal(2250, Server.LocalServer.instance.user.getGold());
        }

        [Fact]
        public void AnAdsEnergyRewardNeverLowersEnergyAboveItsCap()
        {
            // The returning user has energy 60 with its timer set to now; the restore-products
            // ad's reward must leave both sides at 60.
            var game = TestGame.returning(r => { r["u"]["e"] = 60; r["u"]["et"] = Server.LocalServer.instance.unixTime; });
            game.openDevConsole();
            game.run("click DevConsoleView(Clone).showRestoreProductsAdPressed", "click ChiefRewardPopupView(Clone).closePressed");

            Assert.Equal(60, app.Game.instance.user.energy);
            Assert.Equal(60, Server.LocalServer.instance.user.getEnergy());
        }

        [Fact]
        public void TheInstallReportReachesTheGameServerOnce()
        {
            var first = new TestGame();
            string state = Path.Combine(first.dataPath, "gameserver.json");
            // The game server's state file holds one install report, with app version 1.0.0.
            var installs = LitJson.JsonMapper.ToObject(File.ReadAllText(state))["installs"];
            Assert.Equal(1, installs.Count);
            Assert.Equal("1.0.0", (string)installs[0]["appVersion"]);

            var again = new TestGame(first.dataPath);
            // The second start logs that the install was already sent and adds no second entry.
            Assert.Contains("INSTALL AREADY SENT", again.log);
            Assert.Equal(1, LitJson.JsonMapper.ToObject(File.ReadAllText(state))["installs"].Count);
        }

        [Fact]
        public void AppsFlyerSendsItsOnceOnlyEventsOnce()
        {
            new TestGame();
            AppsFlyer.events.Clear();
            var culture = CultureInfo.CurrentCulture;
            // A German culture writes decimals with a comma; the revenue must still read 4.99, so
            // its formatting cannot follow the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                AppsFlyerController.inAppPurchase("kitchen.gold1", "USD", 4.99, 1);
                AppsFlyerController.inAppPurchase("kitchen.gold2", "USD", 9.99, 1);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            AppsFlyerController.thirdLevelCompleted();
            AppsFlyerController.thirdLevelCompleted();
            // The first purchase also sends first_payment and the second only af_purchase, while
            // two third-level calls send af_level_achieved once.
            Assert.Equal(new[] { "af_purchase", "first_payment", "af_purchase", "af_level_achieved" }, AppsFlyer.events.Select(e => e.Key));
            Assert.Equal("4.99", AppsFlyer.events[0].Value["af_revenue"]);
            Assert.Equal("kitchen.gold1", AppsFlyer.events[1].Value["productId"]);
        }

        [Theory]
        [InlineData(20002, "technic")]
        [InlineData(30201, "booster")]
        [InlineData(4, "ingredients")]
        public void BoughtItemsGetTheirStatisticsSubtype(int itemId, string subtype)
        {
            var game = new TestGame();
            Assert.Equal(subtype, game.host.container.Resolve<stat.StatisticsManagerBriviRio>().checkItemSubtype(itemId));
        }

        [Fact]
        public void TheStartSchedulesTheComeBackReminders()
        {
            var game = new TestGame();
            var scheduled = NotificationController.scheduled;
            // Reminders 1 to 3 fire after one, three and seven days in milliseconds, every
            // scheduled one is titled Kitchen, and reminder 1 carries one of two messages.
            Assert.Equal(new long[] { 86400000, 259200000, 604800000 }, new[] { 1, 2, 3 }.Select(id => scheduled.Single(n => n.id == id).delayMs));
            Assert.All(scheduled, n => Assert.Equal("Kitchen", n.title));
            Assert.Contains(scheduled.Single(n => n.id == 1).message, new[] { "Your kitchen misses you! Come back and cook.", "Guests are waiting for you in the kitchen." });
            // The sale reminder waits till action 105 starts, years away: milliseconds past int's range.
            long toSale = game.host.container.Resolve<Xmls.ActionsXmlWrapper>().getTimeToStartAction("105");
            // The range allows up to 60 seconds between scheduling and this read of the action's
            // start time.
            Assert.InRange(scheduled.Single(n => n.id == 6).delayMs, toSale * 1000, (toSale + 60) * 1000);

        }

        [Fact]
        public void AReturningUserWithADailyBonusTakenGetsItsReminder()
        {
            var first = new TestGame();
            // A new user has no reminder 4; the second start on the same data schedules it.
            Assert.DoesNotContain(NotificationController.scheduled, n => n.id == 4);
            new TestGame(first.dataPath);
            Assert.Contains(NotificationController.scheduled, n => n.id == 4);
        }
    }
}
