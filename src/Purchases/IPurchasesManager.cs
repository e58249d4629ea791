/*
 * Declares the in-app purchase service built on Unity IAP's Product type: it is set up with a
 * user, product IDs and a validation URL, and then looks up products, prices and subscription
 * state and starts purchases.
 */
using System.Xml;
using UnityEngine.Purchasing;

namespace Purchases
{
	public delegate void PurchasesManagerEventHandler (object data);

	public interface IPurchasesManager
	{
		void init (string userId, ProductID[] productsIDs, string validationUrl);

		Product GetProduct (string productID);

		string GetProductPrice (XmlNode model, string defaultPrice = "");

		string GetOldProductPrice (XmlNode model, string defaultPrice);

		bool isSubscriptionActive (string productID);

		void Buy (string productID);

		void setTesterAccounts (string[] testerAccounts);

		void updateSignature (string signatureKey);
	}
}
