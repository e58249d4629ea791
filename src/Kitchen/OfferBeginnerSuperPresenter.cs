using Engine;

namespace Kitchen
{
	/// <summary>
	/// Presenter for the beginner super offer; buying either set closes the window as not
	/// cancelled.
	/// </summary>
	public class OfferBeginnerSuperPresenter : IOfferBeginnerSuperPresenter
	{
		private IOfferBeginnerSuperModel _model;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IOfferBeginnerSuperModel) model;
		}

		public void destroy()
		{
		}

		public void closePressed()
		{
			_model.close(true);
		}

		public void buyLeftPressed(string purchaseId)
		{
			_model.buyLeft(purchaseId);
			_model.close(false);
		}

		public void buyRightPressed(string purchaseId)
		{
			_model.buyRight(purchaseId);
			_model.close(false);
		}
	}
}
