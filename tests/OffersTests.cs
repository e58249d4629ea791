using System;
using app;
using Engine;
using Net;
using PopupManagers;
using Server;
using Xunit;

namespace Kitchen.Tests
{
    public class OffersTests
    {
        [Fact]
        public void Probe()
        {
            var fw = new System.IO.StreamWriter("/tmp/offers/log.txt") { AutoFlush = true };
            Console.SetOut(fw);
            var game = new TestGame();
            var user = Game.instance.user;
            var ui = game.host.container.Resolve<IUIManager>();
            game.run("click DeveloperButtonActivator.showDevConsolePopup", "click _tutorialToggle", "click DevConsoleView(Clone).setTutorialStatePressed", "click DevConsoleView(Clone).closePressed", "click StartScreenView(Clone).StartGame", "wait 1", "click DailyBonusView(Clone).closePressed", "click FirstOfferView(Clone).closePressed");
            var nav = game.host.container.Resolve<mapLib.TMapNavigator>();
            Console.WriteLine("=====START level=" + user.currentLevelId);
            Game.instance.startGame(nav.currentMap, nav.currentMap.getLevel(2));
            game.run("wait 1");
            Console.WriteLine("=====PLAY");
            game.run("click StartLevelView(Clone).playPressed", "wait 3");
            Console.WriteLine("=====LOSE");
            kitchenLib.TKitchen.instance.CheatLevelLose();
            game.run("wait 3");
            Console.WriteLine("=====CONT");
            game.run("click ContinuationView(Clone).closePressed", "wait 3");
            Console.WriteLine("=====REPLAY");
            game.run("click FailLevelView(Clone).replayPressed", "wait 3");
            Console.WriteLine("=====AFTER REPLAY\n" + game.screen());
        }
    }
}
