using System;
using app;
using Engine;
using kitchenLib;
using mapLib;
using Xunit;

namespace Kitchen.Tests
{
    public class LevelTests
    {
        [Fact]
        public void Scratch()
        {
            if (Environment.GetEnvironmentVariable("LEVEL_SCRATCH") == null) return;
            var w = new System.IO.StreamWriter("/tmp/level/stdout.txt"){AutoFlush=true}; Console.SetOut(w);
            var game = new TestGame();
            var nav = game.host.container.Resolve<TMapNavigator>();
            Game.instance.startGame(nav.currentMap, nav.currentMap.getLevel(0));
            var sb = new System.Text.StringBuilder();
            Action<string> st = (s) => { var k = TKitchen.instance; w.WriteLine("### " + s + " gold=" + (k==null?-1:k.gold) + " guests=" + TGuest.guestsNow.Count + " i1=" + (k?.myPers?.item1?.itemId) + " energy=" + Game.instance.user.energy); };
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
