/*
 * Presenter for the save-progress window. It forwards the model's "fbReward" notification to the
 * view's initWindow and turns the two buttons into model calls.
 */
using Engine;

namespace Kitchen
{
    public class SaveProgressPresenter : ISaveProgressPresenter
    {
        private ISaveProgressModel _model;
        private SaveProgressView _view;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ISaveProgressModel) model;
            // A direct cast to the concrete SaveProgressView, which OnChanged needs for
            // initWindow.
            _view = (SaveProgressView) view;

            _model.OnChanged += OnChanged;
        }

        private void OnChanged(string field, object o, object arg3)
        {
            switch (field)
            {
                case "fbReward":
                    _view.initWindow(arg3 as SavePanelData);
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

        public void connectPressed()
        {
            // The window is closed with "ok" right after the login starts, without waiting for the
            // login callback.
            _model.connect();
            _model.close(false);
        }
    }
}
