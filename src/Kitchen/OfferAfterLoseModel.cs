/*
 * Model for the offer shown after losing a level. buy starts a purchase through the purchases
 * manager. close shuts the window with the result "cancel" or "ok". The localization argument is
 * accepted but not stored.
 */
using System;
using Engine;
using Engine.Localization;
using Models;

namespace Kitchen
{
	public class OfferAfterLoseModel : IOfferAfterLoseModel
	{
		private readonly IUIManager _uiManager;
		private readonly Purchases.IPurchasesManager _purchasesManager;

		public OfferAfterLoseModel(IUIManager uiManager, ILocalization localization, Purchases.IPurchasesManager purchasesManager)
		{
			_uiManager = uiManager;
			_purchasesManager = purchasesManager;
		}


		public string error { get; private set; }


		public Action<string, object, object> OnChanged { get; set; }
		
		
		public void init()
		{
		}

		public void destroy()
		{
		}


		public void buy(string purchaseId)
		{
			_purchasesManager.Buy(purchaseId);
		}
		
		public void close(bool isCanceled)
		{
			_uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");
		}
	}
}
