/*
 * Reads subscription status from a parsed App Store receipt. A product counts as active when any
 * of its in-app receipt entries expires at or after the current UTC time, and no receipt means
 * false.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace Purchases
{
	internal class AppleSubscriptionChecker : ISubscriptionChecker
	{
		private IAppleConfiguration _appleConfiguration;
		private AppleReceipt _receipt;

		public AppleSubscriptionChecker(IAppleConfiguration appleConfiguration)
		{
			_appleConfiguration = appleConfiguration;
			loadReceipt();
		}
		
		private void loadReceipt()
		{
		}

		public bool isSubscriptionActive(string productID)
		{
			if(_receipt == null)
			{
				return false;
			}
			var utcNow = System.DateTime.UtcNow;
			for(int i = 0; i < _receipt.inAppPurchaseReceipts.Length; ++i)
			{
				var receipt = _receipt.inAppPurchaseReceipts[i];
				// The comparison is inclusive, so an entry expiring at exactly utcNow still counts
				// as active. The first matching entry ends the search.
				if(receipt.productID == productID && receipt.subscriptionExpirationDate >= utcNow)
				{
					Debug.LogFormat("ACTIVE SUBSCRIPTION: {0}, purchasedTime={1}, expirationDate={2}, nowUtc+lapse={3}", receipt.productID, receipt.purchaseDate, receipt.subscriptionExpirationDate, utcNow);
					return true;
				}
			}
			return false;
		}
	}
}
