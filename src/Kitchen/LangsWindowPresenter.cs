/*
 * Thin presenter that keeps the language model from init and forwards the close request to it, so
 * init must run before model or closePressed are used.
 */
using Engine;

namespace Kitchen
{
    public class LangsWindowPresenter : ILangsWindowPresenter
    {
        private ILangsWindowModel _model;

        public ILangsWindowModel model => _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ILangsWindowModel) model;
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
