namespace Purchases
{
	/// <summary>
	/// Tells whether a subscription product is active for the player.
	/// </summary>
	public interface ISubscriptionChecker
	{
		bool isSubscriptionActive(string productID);
	}
}
