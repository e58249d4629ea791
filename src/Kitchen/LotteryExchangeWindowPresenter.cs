/*
 * Stores the exchange model from init and forwards the view's close and exchange clicks to it, so
 * init must come before either click.
 */
using Engine;

namespace Kitchen
{
    public class LotteryExchangeWindowPresenter : ILotteryExchangeWindowPresenter
    {
        private ILotteryExchangeWindowModel _model;
        public ILotteryExchangeWindowModel model => _model;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (ILotteryExchangeWindowModel)model;
		}

		public void destroy()
		{
		}

		public void closePressed()
		{
			_model.close();
		}

		public void onExchangeClick()
		{
			_model.onExchange();
		}

    }
}
