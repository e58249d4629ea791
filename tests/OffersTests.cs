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
            var user = (Models.MUser)Game.instance.user;
            Console.WriteLine("=====FB " + user.activeOfferFB + " " + (user.listOfferFB == null ? "null" : string.Join(",", user.listOfferFB)));
            var cur = user.checkCurrentFBOffer();
            Console.WriteLine("=====CUR " + (cur == null ? "null" : string.Join(",", cur.Keys)));
        }
    }
}
