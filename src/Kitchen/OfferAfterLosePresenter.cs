/*
 * Presenter for the after-lose offer. Closing reports a cancel, while buying starts the purchase
 * and then closes with the "ok" result.
 */
using Engine;

namespace Kitchen
{
	public class OfferAfterLosePresenter : IOfferAfterLosePresenter
	{
		private IOfferAfterLoseModel _model;
		
		public OfferAfterLosePresenter()
		{
		}

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IOfferAfterLoseModel) model;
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
