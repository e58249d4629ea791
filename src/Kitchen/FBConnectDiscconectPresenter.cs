/*
 * Relays login results from the model to the view, and close presses from the view to the model.
 * init must run first, because it casts and stores both objects and subscribes to OnChanged;
 * destroy removes that subscription.
 */
namespace Kitchen
{
    public class FBConnectDiscconectPresenter : IFBConnectDiscconectPresenter
    {
        private IFBConnectDiscconectModel _model;
        private FBConnectDiscconectView _view;

        public FBConnectDiscconectPresenter()
        {
        }

        public void init(Engine.IWindowModel model, Engine.IWindowView view)
        {
            _model = (IFBConnectDiscconectModel)model;
            _model.OnChanged += OnChanged;
            _view = (FBConnectDiscconectView)view;
        }

        private void OnChanged(string field, object o, object arg3)
        {
            switch (field)
            {
                case "loginSuccess":
                    // Only the "loginSuccess" key is handled here, and arg3 is unboxed to bool, so
                    // a non-bool value would throw InvalidCastException.
                    _view.FBLoginResult((bool)arg3);
                    break;
            }
        }

        public void closePressed()
        {
            _model.close();
        }

        public void destroy()
        {
            _model.OnChanged -= OnChanged;
        }
    }
}
