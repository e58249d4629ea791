using Engine;

namespace Kitchen
{
	/// <summary>
	/// Presenter for the beginner kit offer; a purchase closes the window as not cancelled.
	/// </summary>
	public class OfferBeginnersKitPresenter : IOfferBeginnersKitPresenter
	{
		private IOfferBeginnersKitModel _model;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IOfferBeginnersKitModel) model;
		}

		public void destroy()
		{
		}

		public void closePressed()
		{
			_model.close(true);
		}

		public void buyPressed(string purchaseId)
		{
			_model.buy(purchaseId);
			_model.close(false);
		}
	}
}
