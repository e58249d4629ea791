/*
 * Lottery window presenter. init casts the window model to ILotteryWindowModel and keeps it, and
 * onTakeClick forwards the take button to that model's onTake, so init must run first.
 */
using Engine;

namespace Kitchen
{
    public class LotteryWindowPresenter : ILotteryWindowPresenter
    {
        private ILotteryWindowModel _model;

        public LotteryWindowPresenter()
        {

        }

        #region ILotteryWindowPresenter implementation

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ILotteryWindowModel)model;
        }

        public void destroy()
        {

        }

        public void onTakeClick()
        {
            _model.onTake();
        }

        #endregion

        #region ILotteryWindowPresenter implementation

        public ILotteryWindowModel model
        {
            get
            {
                return _model;
            }
        }

        #endregion
    }
}
