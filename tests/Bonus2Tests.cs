using System;
using app;
using Engine;
using LitJson;
using Social;
using UnityEngine;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>J14 viral quest, J15 cookbook, J16 bonus levels, J17 tournament.</summary>
    public class Bonus2Tests
    {
        /// <summary>
        /// A returning user past the tutorial whose saved login answer has reached the given level (the
        /// levels before it won, the guard's post and the map ends before it opened), edited further by
        /// edit; who accepts the agreement, presses play and closes the daily bonus.
        /// </summary>
        private static TestGame returningUser(int level, Action<JsonData> edit = null, bool signedIn = false)
        {
            kitchenLib.TKitchen.instance = null;
            var first = new TestGame();
            JsonData ai = JsonMapper.ToObject(PlayerPrefs.GetString("AI_KEY"));
            JsonData r = ai["response"];
            r["p"]["c"] = level;
            r["p"]["b"] = level > 3 ? 0 : -1;
            r["p"]["m"] = new JsonData();
            r["p"]["m"].SetJsonType(JsonType.Array);
            r["u"]["ul"] = new JsonData();
            r["u"]["ul"].SetJsonType(JsonType.Array);
            for (int i = 0; i < level; i++)
            {
                r["p"]["m"].Add(JsonMapper.ToObject("{\"i\":" + i + ",\"s\":3,\"g\":100}"));
                if (i % 5 == 4)
                    r["u"]["ul"].Add(JsonMapper.ToObject("{\"" + i + "\":[1,1,1]}"));
            }
            r["u"]["ul"].Add(JsonMapper.ToObject("{\"0\":[1,1,0]}"));
            if (edit != null)
                edit(r);
            PlayerPrefs.SetString("AI_KEY", ai.ToJson());
            PlayerPrefs.SetInt("tutorialStatus", 0);

            var game = new TestGame(first.dataPath);
            game.run("click AgreementPopupView(Clone).closePressed");
            if (signedIn)
            {
                // As the social helper's tests do: the test itself opens the gates the offline start
                // keeps shut (online, the network initialized); the game goes offline again after it.
                Game.instance.isOnline = true;
                game.host.container.Resolve<ISocialManager>().init();
                game.run("click StartScreenView(Clone).ToggleLogInLogOut", "wait 2", "click FirstFBConnectView(Clone).closePressed");
                Game.instance.isOnline = false;
            }
            game.run("click StartScreenView(Clone).StartGame", "wait 2", "click DailyBonusView(Clone).closePressed");
            return game;
        }

        private static Window window<T>(TestGame game)
        {
            return game.host.container.Resolve<IUIManager>().findWindow(typeof(T));
        }

        [Fact]
        public void Scratch()
        {
            if (Environment.GetEnvironmentVariable("B2_SCRATCH") == null) return;
            var w = new System.IO.StreamWriter("/tmp/b2/scratch.txt") { AutoFlush = true };
            Console.SetOut(w);
            var game = returningUser(4, r => r["m"] = JsonMapper.ToObject("[{\"i\":\"1\",\"o\":6,\"t\":\"\",\"d\":{\"t\":{\"i\":50,\"p\":2}}}]"), true);
            foreach (string cmd in System.IO.File.ReadAllLines("/tmp/b2/cmds.txt"))
            {
                if (cmd == "screen") { w.WriteLine(game.screen()); continue; }
                w.WriteLine(">>> " + cmd);
                w.Write(game.run(cmd));
            }
            w.WriteLine("GOLD " + Game.instance.user.gold + " server " + Server.LocalServer.instance.user.getGold() + " keys " + Game.instance.user.starKeys + " items " + Server.LocalServer.instance.items.ToJson() + " bm " + Server.LocalServer.instance.progress.progressObject["bm"].ToJson());
        }
    }
}
