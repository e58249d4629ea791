/*
 * Treats a subscription as active when the store controller knows the product and the product has
 * a receipt.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace Purchases
{
	internal class GoogleSubscriptionChecker : ISubscriptionChecker
	{
		private IStoreController _storeController;

		public GoogleSubscriptionChecker(IStoreController storeController)
		{
			_storeController = storeController;
		}

		public bool isSubscriptionActive(string productID)
		{
			Product p = _storeController.products.WithID(productID);
			if (p != null)
			{
				Debug.LogFormat("subscriptionProduct: productID={0}, hasReceipt={1}", productID, p.hasReceipt);
				// Only receipt presence is checked here, not any expiry date.
				return p.hasReceipt;
			}
			else
			{
				// Unknown product ids are logged as errors and reported as inactive.
				Debug.LogErrorFormat("subscriptionProductNotFound: productID={0}", productID);
				return false;
			}
		}
	}
}
