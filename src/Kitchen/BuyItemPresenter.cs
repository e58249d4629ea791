/*
 * Forwards each button press from the purchase view to the matching model method. init casts the
 * window model to IBuyItemModel and exposes it, so the view can read the item data.
 */
using Engine;

namespace Kitchen
{
    public class BuyItemPresenter : IBuyItemPresenter
    {
        private IBuyItemModel _model;

        public IBuyItemModel model { get { return _model; } }

        public BuyItemPresenter()
        {
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IBuyItemModel)model;
        }

        public void destroy()
        {
        }

        public void buyPremiumPressed()
        {
            _model.buyPremium();
        }

        public void buyPressed()
        {
            _model.buy();
        }

        public void askPressed()
        {
            _model.ask();
        }

        public void closePressed()
        {
            _model.close();
        }
    }
}
