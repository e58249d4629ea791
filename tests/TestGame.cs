using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using KitchenHost;
using LitJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Kitchen.Tests
{
    /// <summary>
    /// Starts the game the way the host does, in a fresh data folder (or a given one, for a
    /// returning user), and drives it with the touch screen's commands.
    /// </summary>
    public sealed class TestGame
    {
        public readonly string dataPath;
        public readonly GameHost host;
        private readonly StringWriter _output = new StringWriter();

        /// <summary>The game's log lines (Debug's messages), from the start on.</summary>
        public readonly List<string> log = new List<string>();

        /// <param name="clipboard">the system clipboard's file, as the host's --clipboard gives it.</param>
        /// <param name="serverReachable">false: the game server's stand-in does not answer (offline).</param>
        public TestGame(string dataPath = null, string clipboard = null, bool serverReachable = true)
        {
            forgetEarlierGames();
            UniClipboard.file = clipboard;
            UnityEngine.Application.logMessageReceived += (text, trace, type) => log.Add(text);
            this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "kitchen-test-" + Guid.NewGuid().ToString("N"));
            host = new GameHost(this.dataPath, _output, serverReachable);
            host.start();
        }

        /// <summary>
        /// The game expects one game a process: each Game, TFriends... subscribes to static events
        /// for good, and singletons keep their static instance. The earlier games of this test
        /// process must not hear this game's events nor lend it their objects, so every static
        /// event (a static delegate field) and every static instance (a field of its own class or
        /// of an engine object) of the game's assembly starts empty, as in a new process.
        /// </summary>
        private static void forgetEarlierGames()
        {
            foreach (Type type in typeof(ProjectInstaller).Assembly.GetTypes())
            {
                if (type.IsGenericTypeDefinition)
                    continue;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral)
                        continue;
                    // A static list of the game's objects (TGuest.guestsNow) holds the earlier games' ones.
                    if (f.FieldType.IsGenericType && typeof(System.Collections.IList).IsAssignableFrom(f.FieldType)
                        && Array.Exists(f.FieldType.GetGenericArguments(), a => a == type || typeof(UnityEngine.Object).IsAssignableFrom(a)))
                        (f.GetValue(null) as System.Collections.IList)?.Clear();
                    if (f.IsInitOnly)
                        continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || (f.FieldType == type && !type.IsValueType) || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                        f.SetValue(null, null);
                }
            }
        }

        /// <summary>
        /// A returning user past the tutorial: a first start makes the saved data, edit changes the
        /// saved login answer of the offline server (its "response"), and a second start in that
        /// folder accepts the agreement, runs beforePlay, presses play and closes the daily bonus: the map.
        /// </summary>
        public static TestGame returning(Action<JsonData> edit, Action<TestGame> beforePlay = null)
        {
            var first = new TestGame();
            JsonData ai = JsonMapper.ToObject(PlayerPrefs.GetString("AI_KEY"));
            edit(ai["response"]);
            PlayerPrefs.SetString("AI_KEY", ai.ToJson());
            PlayerPrefs.SetInt("tutorialStatus", 0);
            var game = new TestGame(first.dataPath);
            game.run("click AgreementPopupView(Clone).closePressed");
            beforePlay?.Invoke(game);
            game.run("click StartScreenView(Clone).StartGame", "wait 2", "click DailyBonusView(Clone).closePressed");
            return game;
        }

        /// <summary>Saved progress at the given level: the levels before it won with that many stars.</summary>
        public static void atLevel(JsonData response, int level, int stars)
        {
            JsonData p = response["p"];
            p["c"] = level;
            p["m"] = new JsonData();
            p["m"].SetJsonType(JsonType.Array);
            for (int i = 0; i < level; i++)
                p["m"].Add(JsonMapper.ToObject("{\"i\":" + i + ",\"s\":" + stars + ",\"g\":100}"));
        }

        /// <summary>Runs touch-screen commands, one a line, and returns what they printed.</summary>
        public string run(params string[] commands)
        {
            var before = _output.ToString().Length;
            foreach (string c in commands)
                host.command(c);
            return _output.ToString().Substring(before);
        }

        /// <summary>Taps in the screen's top corners (1920 x 1080), L left and R right; DeveloperButtonActivator asks for LLLRRLLRRR.</summary>
        public static string[] cornerTaps(string corners = "LLLRRLLRRR")
        {
            return corners.Select(c => c == 'L' ? "tap 10 1070" : "tap 1910 1070").ToArray();
        }

        /// <summary>Opens the developer console as a user does: the corner taps, then the developer button they show.</summary>
        public void openDevConsole()
        {
            run(cornerTaps());
            run("click devButton");
        }

        public string screen()
        {
            return GameHost.screen();
        }
    }
}
