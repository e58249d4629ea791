namespace Kitchen
{
	/// <summary>
	/// Keeps the server address offer assets come from and the assets of the offer window.
	/// </summary>
	public class OfferLoader
	{
		/// <summary>
		/// Assets of an offer window; this build loads none, so it holds nothing.
		/// </summary>
		public class OfferAssets
		{
		}

		private string _serverUrl;

		private readonly OfferAssets _offerAssets = new OfferAssets();

		public OfferAssets offerAssets
		{
			get { return _offerAssets; }
		}

		public void setServerUrl(string url)
		{
			_serverUrl = url;
		}
	}
}
