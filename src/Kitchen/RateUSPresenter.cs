/*
 * Presenter for the rate-us window that passes its two actions straight to the model; it keeps no
 * view reference and holds no subscriptions.
 */
using Engine;

namespace Kitchen
{
    public class RateUSPresenter : IRateUSPresenter
    {
        private IRateUSModel _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IRateUSModel) model;
        }

        public void SetPlayerRateUS()
        {
            _model.SetPlayerRateUS();
        }

        public void closePressed()
        {
            _model.close();
        }

        public void destroy()
        {
        }
    }
}
