using System;
using System.IO;
using app;
using Engine;
using mapLib;
using Xunit;

namespace Kitchen.Tests
{
    public class ShopTests
    {
        [Fact]
        public void Scratch()
        {
            var w = new StreamWriter("/tmp/shop/stdout.txt") { AutoFlush = true }; Console.SetOut(w);
            var game = new TestGame();
            foreach (string cmd in File.ReadAllLines("/tmp/shop/cmds.txt"))
            {
                if (cmd.StartsWith("start ")) { var nav = game.host.container.Resolve<TMapNavigator>(); Game.instance.startGame(nav.currentMap, nav.currentMap.getLevel(int.Parse(cmd.Substring(6)))); continue; }
                if (cmd == "screen") { w.WriteLine(game.screen()); continue; }
                w.WriteLine(">>> " + cmd);
                w.Write(game.run(cmd));
            }
        }
    }
}
