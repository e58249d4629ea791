// Part of the stand-in for Unity IAP (UnityEngine.Purchasing): the store behind IStoreController.
// It answers every purchase unpaid. Only a test's own call of payNextPurchase makes the next purchase
// succeed, handing the test's receipt to the listener's ProcessPurchase; the game's validators then
// judge that receipt as they would any other.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        private static string _nextReceipt;

        /// <summary>For tests only: the next purchase is paid and carries this receipt.</summary>
        public static void payNextPurchase(string receipt)
        {
            _nextReceipt = receipt;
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
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
