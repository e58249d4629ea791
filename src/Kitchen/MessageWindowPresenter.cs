/*
 * Keeps the message window model and forwards close requests with a level id. It also exposes the
 * model so the view can read isFromStack.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class MessageWindowPresenter : IMessageWindowPresenter
    {
        private IMessageWindowModel _model;

        /// <summary>
        /// MessageWindowView reads model.isFromStack through this property when it decides whether
        /// to open an unlock.
        /// </summary>
        public IMessageWindowModel model
        {
            get
            {
                return _model;
            }
        }

        public MessageWindowPresenter()
        {
        }

        #region IWindowPresenter

        public void init(IWindowModel model, IWindowView view)
        {
            // The cast throws if the model is not an IMessageWindowModel.
            _model = (IMessageWindowModel) model;
        }

        public void destroy()
        {
        }

        #endregion IWindowPresenter

        public void closePressed(int idLevel)
        {            
            _model.close(idLevel);
        }
    }
}
