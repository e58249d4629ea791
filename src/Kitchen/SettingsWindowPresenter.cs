/*
 * Presenter that forwards settings-window button presses to the model; init must run before any
 * press handler. Community, support, privacy and terms actions close the window after the model
 * acts. Connect and language choice leave it open.
 */
using Engine;


namespace Kitchen {
	public class SettingsWindowPresenter : ISettingsWindowPresenter {
		private ISettingsWindowModel _model;
		public ISettingsWindowModel model { get { return _model; } }

		public SettingsWindowPresenter() {
		}

		public void init(IWindowModel model, IWindowView view) {
			// The cast fails if the window was built with a model that does not implement
			// ISettingsWindowModel.
			_model = (ISettingsWindowModel) model;
		}

		public void closePressed() {
			_model.close();
		}

		public void destroy() {

		}

        public void connectPressed() {
            _model.connect();
        }

        /// <summary>
        /// The model opens the community target first, then the window closes.
        /// </summary>
        public void communityPressed() {
            _model.goCommunity();
            _model.close();
        }

        public void chooseLangPressed() {
            _model.chooseLang();
        }

        public void supportPressed() {
            _model.goSupport();
            _model.close();
        }

        public void showPrivacy() {
            _model.showPrivacy();
            _model.close();
        }

        public void showTerms() {
            _model.showTerms();
            _model.close();
        }
    }
}
