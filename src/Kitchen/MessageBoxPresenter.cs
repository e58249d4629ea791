/*
 * Forwards the message box view's buttons to the model: close reports a cancel and next reports an
 * ok.
 */
using Engine;

namespace Kitchen
{
    public class MessageBoxPresenter : IMessageBoxPresenter
    {
        private IMessageBoxModel _model;

        public MessageBoxPresenter()
        {
        }

        #region IWindowPresenter

        public void init(IWindowModel model, IWindowView view)
        {
            // The cast throws if the model is not an IMessageBoxModel.
            _model = (IMessageBoxModel) model;
        }

        #endregion IWindowPresenter

        public void closePressed()
        {
            _model.close(true);
        }

        public void nextPressed()
        {
            _model.close(false);
        }

        public void destroy()
        {
        }
    }
}
