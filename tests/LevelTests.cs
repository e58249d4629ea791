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
    /// <summary>J3, J4, J5: a level started from the map, played in the kitchen, won or lost.</summary>
    public class LevelTests
    {
        /// <summary>
        /// A returning user past the tutorial at the given level (the levels before it won), with that
        /// energy, who accepts the agreement, presses play and closes the daily bonus: the map.
        /// </summary>
        private static TestGame user(int level, int energy = 50)
        {
            TKitchen.instance = null;
            var first = new TestGame();
            JsonData ai = JsonMapper.ToObject(PlayerPrefs.GetString("AI_KEY"));
            JsonData p = ai["response"]["p"];
            p["c"] = level;
            p["b"] = level > 3 ? 0 : -1;
            p["m"] = new JsonData();
            p["m"].SetJsonType(JsonType.Array);
            for (int i = 0; i < level; i++)
            {
                var won = new JsonData();
                won["i"] = i;
                won["s"] = 1;
                won["g"] = 100;
                p["m"].Add(won);
            }
            ai["response"]["u"]["e"] = energy;
            PlayerPrefs.SetString("AI_KEY", ai.ToJson());
            PlayerPrefs.SetInt("tutorialStatus", 0);
            var game = new TestGame(first.dataPath);
            game.run("click AgreementPopupView(Clone).closePressed", "click StartScreenView(Clone).StartGame", "wait 2",
                "click DailyBonusView(Clone).closePressed");
            return game;
        }

        private static string windows(TestGame game)
        {
            var list = (System.Collections.Generic.List<Window>)typeof(UIManager).GetField("_windows", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(game.host.container.Resolve<IUIManager>());
            return string.Join(",", list.Select(x => x.GetType().Name));
        }

        [Fact]
        public void Scratch()
        {
            string env = Environment.GetEnvironmentVariable("LEVEL_SCRATCH");
            if (env == null) return;
            var w = new System.IO.StreamWriter("/tmp/level/stdout.txt") { AutoFlush = true };
            Console.SetOut(w);
            var game = user(int.Parse(env.Split(',')[0]), int.Parse(env.Split(',')[1]));
            Action<string> st = (s) => { var k = TKitchen.instance; w.WriteLine("### " + s + " gold=" + (k == null ? -1 : k.gold) + " loc=" + k?.loc?.id + " guests=" + TGuest.guestsNow.Count + "[" + string.Join(",", TGuest.guestsNow.Select(g => g.activeClient + ":" + g.IsVisible)) + "]" + " i1=" + (k?.myPers?.item1?.itemId) + " energy=" + Game.instance.user.energy + " level=" + Game.instance.user.level + " paused=" + k?.paused + " lost=" + k?.visitorsLost + " time=" + (k == null ? "" : TTimeCounter.win?.timeLeft + "/" + TTimeCounter.win?.time) + " windows=" + windows(game)); };
            foreach (string cmd in System.IO.File.ReadAllLines("/tmp/level/cmds.txt"))
            {
                if (cmd.StartsWith("?")) { st(cmd); continue; }
                if (cmd == "screen") { w.WriteLine(game.screen()); continue; }
                w.WriteLine(">>> " + cmd);
                w.Write(game.run(cmd));
            }
        }
    }
}
