// Part of the stand-in for Unity IAP (UnityEngine.Purchasing): the store behind IStoreController.
// It answers every purchase unpaid. Only a test's own call of payNextPurchase makes the next purchase
// succeed, handing the test's receipt to the listener's ProcessPurchase; the game's validators then
// judge that receipt as they would any other. The game server's stand-in asks it which receipts it
// issued as paid.
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        private static string _nextReceipt;
        private static readonly List<string> _paid = new List<string>();

        /// <summary>For tests only: the next purchase is paid and carries this receipt.</summary>
        public static void payNextPurchase(string receipt)
        {
            _nextReceipt = receipt;
        }

        /// <summary>Whether a purchase was paid with a receipt whose payload carries this purchase data.</summary>
        public static bool issuedPaid(string purchaseData)
        {
            lock (_paid)
                return _paid.Any(r => (string)JsonMapper.ToObject((string)JsonMapper.ToObject(r)["Payload"])["json"] == purchaseData);
        }

        internal sealed class Controller : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;
            private readonly ProductCollection _products;

            internal Controller(IStoreListener listener, IEnumerable<Product> products)
            {
                _listener = listener;
                _products = new ProductCollection(products);
            }

            public ProductCollection products
            {
                get { return _products; }
            }

            public void InitiatePurchase(Product product)
            {
                string receipt = _nextReceipt;
                _nextReceipt = null;
                if (receipt == null)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }
                product.receipt = receipt;
                lock (_paid)
                    _paid.Add(receipt);
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
