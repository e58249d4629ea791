using System;
using System.Linq;
using advertising;
using app;
using Engine;
using Server;
using UnityEngine;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>J10 daily bonus, J11 chests and chief rewards, J12 fortune wheel, J13 lottery.</summary>
    public class BonusTests
    {
        private static IUIManager ui(TestGame game)
        {
            return game.host.container.Resolve<IUIManager>();
        }

        /// <summary>Moves the saved dates the daily bonus reads (install, last receive) back by whole days.</summary>
        private static void daysPass(int days)
        {
            foreach (string key in new[] { AppConstants.INSTALL_TIME, "drt" })
                PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) - days * 86400);
        }

        [Fact]
        public void Scratch()
        {
            if (Environment.GetEnvironmentVariable("BONUS_SCRATCH") == null) return;
            var w = new System.IO.StreamWriter("/tmp/bonus1/stdout.txt"){AutoFlush=true}; Console.SetOut(w);
            var game = new TestGame();
            w.Write(game.run("click AgreementPopupView(Clone).closePressed"));
            w.WriteLine("=== open");
            TChestIcon.instance.GetType();
            w.Write(game.run("click TChestIcon.onChestClick"));
            foreach (string cmd in System.IO.File.ReadAllLines("/tmp/bonus1/cmds.txt"))
            {
                if (cmd == "screen") { w.WriteLine(game.screen()); continue; }
                if (cmd.StartsWith("?")) { w.WriteLine("gold " + Game.instance.user.gold + " money " + Game.instance.user.money + " server " + LocalServer.instance.user.getGold()); continue; }
                w.WriteLine(">>> " + cmd);
                w.Write(game.run(cmd));
            }
        }
    }
}
