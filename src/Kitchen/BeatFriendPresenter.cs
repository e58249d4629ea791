/*
 * Connects model and view: it listens for the model's "friendData" change and passes the BaseUser
 * it carries to the view's initWindow. It forwards close as a cancel and share to the model, and
 * unsubscribes on destroy.
 */
using Engine;
using Models;

namespace Kitchen
{
    public class BeatFriendPresenter : IBeatFriendPresenter
    {
        private IBeatFriendModel _model;
        private BeatFriendView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IBeatFriendModel)model;
            _view = (BeatFriendView)view;
            _model.OnChanged += OnChanged;
        }

        private void OnChanged(string field, object o, object arg3)
        {
            switch (field)
            {
                case "friendData":
                    // The user arrives as the third argument, and the "as" cast turns any other
                    // type into null.
                    _view.initWindow(arg3 as BaseUser);
                    break;
            }
        }

        public void destroy()
        {
            _model.OnChanged -= OnChanged;
        }

        public void closePressed()
        {
            _model.close(true);
        }

        public void sharePressed()
        {
            _model.share();
        }
    }
}
