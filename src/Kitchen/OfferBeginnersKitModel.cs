using System;
using Engine;
using LitJson;
using Purchases;
using utils;

namespace Kitchen
{
	/// <summary>
	/// Model for the beginner kit offer. The static part decides, after a level, whether the window
	/// is due: from the offer's start level on, and while the server still offers the kit.
	/// </summary>
	public class OfferBeginnersKitModel : IOfferBeginnersKitModel
	{
		public const string OFFER_ID = "1008";

		/// <summary>
		/// The offer's start level ("ls" of the user's offer data); -1 until the data gives one.
		/// </summary>
		public static int levelWin = -1;

		private readonly IUIManager _uiManager;
		private readonly IPurchasesManager _purchasesManager;

		public Action<string, object, object> OnChanged { get; set; }

		public OfferBeginnersKitModel(IUIManager uiManager, IPurchasesManager purchasesManager)
		{
			_uiManager = uiManager;
			_purchasesManager = purchasesManager;
		}

		/// <summary>
		/// Bonus levels never bring the offer.
		/// </summary>
		public static bool checkState(int level, bool isBonus)
		{
			return !isBonus && levelWin >= 0 && level >= levelWin;
		}

		/// <summary>
		/// data is the server's active offers answer; its offers ("of") must hold the given one.
		/// </summary>
		public static bool checkOpenWindow(object data)
		{
			return isOffered(data, OFFER_ID);
		}

		internal static bool isOffered(object data, string offerId)
		{
			JsonData answer = data as JsonData;
			return answer != null && JsonDataAdapter.hasOwnProperty(answer, "of")
			       && JsonDataAdapter.hasOwnProperty(answer["of"], offerId);
		}

		public void init()
		{
		}

		public void destroy()
		{
		}

		/// <summary>
		/// This only starts the store purchase; closing the window is left to the presenter.
		/// </summary>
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
