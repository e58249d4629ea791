// Stands in for Unity IAP's receipt types (UnityEngine.Purchasing.Security) as the game's
// AppleSubscriptionChecker reads them. No receipt is ever parsed or validated here: the checker's
// receipt stays empty, so no subscription reads as active through it.
using System;

namespace UnityEngine.Purchasing.Security
{
    public sealed class AppleReceipt
    {
        public AppleInAppPurchaseReceipt[] inAppPurchaseReceipts = new AppleInAppPurchaseReceipt[0];
    }

    public sealed class AppleInAppPurchaseReceipt
    {
        public string productID;
        public DateTime purchaseDate;
        public DateTime subscriptionExpirationDate;
    }
}
