/*
 * Tests the bank window and the purchase path, each on a fresh TestGame. Clicking the top panel
 * opens TBank, whose offers are checked in the screen dump. A buy with no paid receipt fails,
 * while a receipt queued with StandInStore before the click passes validation and adds its gold. A
 * receipt file placed in the data folder's cache/vlq directory before start is validated and
 * dropped at startup. The last test resolves the reward parser that each payment names and checks
 * the rewards it reads.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using app;
using Engine;
using LitJson;
using Payments;
using UnityEngine;
using UnityEngine.Purchasing;
using Xmls;
using Xunit;

namespace Kitchen.Tests
{
    /// <summary>
    /// The bank on the billing stand-in. The store answers unpaid unless a test pays; the
    /// Android validator asks the game server's stand-in (REQUEST_URL + /mo/vp), which takes only
    /// receipts that the store issued as paid.
    /// </summary>
    public class BankTests
    {
        /// <summary>A Google Play receipt as Unity IAP hands it to ProcessPurchase.</summary>
        private static string receipt(string productId)
        {
            // Three JSON layers: the order is a string inside the payload, and the whole payload
            // is serialised to a string inside the receipt. Only productId varies, so every
            // receipt carries transaction GPA.1, which the queued-receipt test looks for in the
            // log.
            var payload = new JsonData();
            payload["json"] = "{\"orderId\":\"GPA.1\",\"productId\":\"" + productId + "\",\"purchaseToken\":\"token\",\"purchaseTime\":1}";
            payload["signature"] = "signature";
            var receipt = new JsonData();
            receipt["Store"] = "GooglePlay";
            receipt["TransactionID"] = "GPA.1";
            receipt["Payload"] = payload.ToJson();
            return receipt.ToJson();
        }

        [Fact]
        public void TopPanelOpensTheBankAndAnUnpaidBuyFails()
        {
            var game = new TestGame();
            var ui = game.host.container.Resolve<IUIManager>();
            game.run("wait 10");

            game.run("click _upPanel.goldBankPressed");

            Assert.NotNull(ui.findWindow(typeof(TBank)));
            string screen = game.screen();
            Assert.Contains("quantity \"30000\"", screen);
            Assert.Contains("sale \"Sale 40%\"", screen);
            Assert.Contains("time \"for 4 h\"", screen);
            Assert.Contains("quantity \"300\"", screen);
            Assert.Contains("price \"$0.01\"", screen);

            // The validation server answers its ping; the store answers unpaid.
            game.run("click goldItems4.BuyItemPressed", "wait 2");

            var result = (PurchaseResultModel)ui.findWindow(typeof(PurchaseResultWindow)).model;
            Assert.False(result.isSuccess);
            Assert.Contains(game.log, l => l == "TRANSACTION_FAILED: productId=kitchen.gold5, descr=UserCancelled");
            // The failed buy leaves the new user's starting balances unchanged: 2200 gold and 0
            // money.
            Assert.Equal(2200, Game.instance.user.gold);
            Assert.Equal(0, Game.instance.user.money);
        }

        [Fact]
        public void APaidPurchaseIsValidatedOnceAndGivesItsReward()
        {
            var game = new TestGame();
            var ui = game.host.container.Resolve<IUIManager>();
            game.run("click _upPanel.goldBankPressed");
            try
            {
                // The paid receipt is queued before the click so that the purchase this click
                // starts takes it.
                StandInStore.payNextPurchase(receipt("kitchen.gold5"));
                game.run("click goldItems4.BuyItemPressed", "wait 2");
            }
            finally
            {
                // Passing null in finally clears the queued receipt even if the run throws, so it
                // cannot pay a later test's purchase.
                StandInStore.payNextPurchase(null);
            }

            var result = (PurchaseResultModel)ui.findWindow(typeof(PurchaseResultWindow)).model;
            Assert.True(result.isSuccess);
            // 32200 is the starting 2200 plus the 30000 the bank's tile showed.
            Assert.Equal(32200, Game.instance.user.gold);
            Assert.Contains("_goldCountText \"32200\"", game.screen());
        }

        [Fact]
        public void AReceiptTheStoreDidNotIssueIsInvalid()
        {
            // A unique temp folder keeps this queued receipt away from every other test's data.
            string data = Path.Combine(Path.GetTempPath(), "kitchen-test-" + System.Guid.NewGuid().ToString("N"));
            // The receipt sits in the queue under the data path before TestGame is built, so
            // startup picks it up without any click.
            string queued = Path.Combine(data, "cache", "vlq", "0001");
            Directory.CreateDirectory(Path.GetDirectoryName(queued));
            File.WriteAllText(queued, receipt("kitchen.money10"));
            var game = new TestGame(data);

            // The transaction is logged, the queued file is deleted, and no money is paid, because
            // the store never issued this receipt as paid.
            Assert.Contains(game.log, l => l == "Transaction=GPA.1");
            Assert.False(File.Exists(queued));
            Assert.Equal(0, Game.instance.user.money);
        }

        /// <summary>The parser a payment names in "file" ("purchase" without one) and what it gives.</summary>
        [Theory]
        [InlineData("kitchen.money8", "money 60, energy_no_limit 3600")]
        [InlineData("kitchen.offer1010", "money 20, 30201 1")]
        [InlineData("kitchen.chest1", "money 30, energy_no_limit 3600")]
        public void RewardParsersReadThePaymentsRewards(string productId, string rewards)
        {
            var game = new TestGame();
            var payment = game.host.container.Resolve<PaymentsXmlWrapper>().getPaymentByPurchaseId(productId);
            // The attribute indexer yields null when "file" is absent, and ?. with ?? then falls
            // back to the "purchase" parser.
            string file = payment.Attributes["file"]?.Value ?? "purchase";

            // ResolveId picks the RewardParser bound under that file name. The same payment node
            // is what it reads.
            var parsed = game.host.container.ResolveId<RewardParser>(file).getRewards(payment);

            // Each reward becomes "type count", and these are joined with ", " to match the
            // InlineData string in order.
            Assert.Equal(rewards, string.Join(", ", parsed.Select(r => r.type + " " + r.count)));
        }
    }
}
