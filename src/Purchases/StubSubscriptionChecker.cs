/*
 * Reports every product as having no active subscription.
 */
namespace Purchases
{
	internal class StubSubscriptionChecker : ISubscriptionChecker
	{
		public StubSubscriptionChecker()
		{
		}

		public bool isSubscriptionActive(string productID)
		{
			return false;
		}
	}
}
