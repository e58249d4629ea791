using Engine;

namespace Kitchen
{
	/// <summary>
	/// Presenter for the action offer window; a purchase closes the window.
	/// </summary>
	public class TOfferWinPresenter : ITOfferWinPresenter
	{
		private ITOfferWinModel _model;

		public ITOfferWinModel model => _model;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (ITOfferWinModel) model;
		}

		public void destroy()
		{
		}

		public void buyPressed(string purchseId)
		{
			_model.buy(purchseId);
			_model.close();
		}

		public void closePressed()
		{
			_model.close();
		}
	}
}
