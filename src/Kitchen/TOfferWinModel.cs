/*
 * Holds the action offer the window shows and carries out its actions. setData stores the offer's
 * JSON and assets for the view to read, buy hands the purchase id to the purchases manager, and
 * close asks the UI manager to close this window.
 */
using System;
using Engine;
using LitJson;
using Purchases;

namespace Kitchen
{
	/// <summary>
	/// Model for the action offer window: the offer's JSON and assets, the purchase and closing.
	/// </summary>
	public class TOfferWinModel : ITOfferWinModel
	{
		private readonly IUIManager _uiManager;
		private readonly IPurchasesManager _purchasesManager;

		public Action<string, object, object> OnChanged { get; set; }

		public TOfferWinModel(IUIManager uiManager, IPurchasesManager purchasesManager)
		{
			_uiManager = uiManager;
			_purchasesManager = purchasesManager;
		}

		public JsonData userAction { get; private set; }

		public OfferLoader.OfferAssets offerAssets { get; private set; }

		public void setData(JsonData action, OfferLoader.OfferAssets assets)
		{
			userAction = action;
			offerAssets = assets;
		}

		public void init()
		{
		}

		public void destroy()
		{
		}

		/// <summary>
		/// Only starts the purchase; the presenter calls close right after.
		/// </summary>
		public void buy(string purchseId)
		{
			_purchasesManager.Buy(purchseId);
		}

		public void close()
		{
			_uiManager.closeWindow(this);
		}
	}
}
