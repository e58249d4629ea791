/*
 * Presenter for the platter tutorial that keeps only the model and ignores the view. Its close
 * button becomes a model close call, and because it holds no subscriptions, destroy has nothing to
 * undo.
 */
using Engine;

namespace Kitchen
{
    public class PlatterTutorialWindowPresenter : IPlatterTutorialWindowPresenter
    {
        private IPlatterTutorialWindowModel _model;

        public IPlatterTutorialWindowModel model => _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IPlatterTutorialWindowModel) model;
        }

        public void destroy()
        {

        }

        public void closePressed()
        {
            _model.close();
        }
    }
}
