using System;
using Engine;
using Purchases;

namespace Kitchen
{
	/// <summary>
	/// Model for the beginner super offer: a good set (1015, left) and a super set (1016, right).
	/// The static part decides, after a level, whether the window is due.
	/// </summary>
	public class OfferBeginnerSuperModel : IOfferBeginnerSuperModel
	{
		public const string LEFT_OFFER_ID = "1015";
		public const string RIGHT_OFFER_ID = "1016";

		/// <summary>
		/// The offer's start level ("ls" of the user's offer data); -1 until the data gives one.
		/// </summary>
		public static int levelWin = -1;

		private readonly IUIManager _uiManager;
		private readonly IPurchasesManager _purchasesManager;

		public Action<string, object, object> OnChanged { get; set; }

		public OfferBeginnerSuperModel(IUIManager uiManager, IPurchasesManager purchasesManager)
		{
			_uiManager = uiManager;
			_purchasesManager = purchasesManager;
		}

		public static bool checkState(int level, bool isBonus)
		{
			return !isBonus && levelWin >= 0 && level >= levelWin;
		}

		/// <summary>
		/// data is the server's active offers answer; it must still offer one of the two sets.
		/// </summary>
		public static bool checkOpenWindow(object data)
		{
			return OfferBeginnersKitModel.isOffered(data, LEFT_OFFER_ID) || OfferBeginnersKitModel.isOffered(data, RIGHT_OFFER_ID);
		}

		public void init()
		{
		}

		public void destroy()
		{
		}

		public void buyLeft(string purchaseId)
		{
			_purchasesManager.Buy(purchaseId);
		}

		public void buyRight(string purchaseId)
		{
			_purchasesManager.Buy(purchaseId);
		}

		public void close(bool isCanceled)
		{
			_uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");
		}
	}
}
