/*
 * Stores the model passed to init and forwards close presses to it; the view argument is ignored
 * and destroy does nothing.
 */
namespace Kitchen
{
    public class FBLogOutPresenter : IFBLogOutPresenter
    {
        private IFBLogOutModel _model;

        public FBLogOutPresenter()
        {
        }

        public void init(Engine.IWindowModel model, Engine.IWindowView view)
        {
            _model = (IFBLogOutModel)model;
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
