using System;
using app;
using Engine;
using mapLib;
using Xunit;
using Xunit.Abstractions;

namespace Kitchen.Tests
{
    public class LevelTests
    {
        private readonly ITestOutputHelper _out;
        public LevelTests(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Scratch()
        {
            var w = new System.IO.StreamWriter("/tmp/level/stdout.txt"){AutoFlush=true}; Console.SetOut(w);
            var game = new TestGame();
            var nav = game.host.container.Resolve<TMapNavigator>();
            Game.instance.startGame(nav.currentMap, nav.currentMap.getLevel(0));
            game.run("wait 2");
            UnityEngine.Object.FindObjectOfType<StartLevelView>().playPressed();
            string log = game.run("wait 3", "screen");
            System.IO.File.WriteAllText("/tmp/level/scratch.txt", log);
        }
    }
}
