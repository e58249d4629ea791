/*
 * Presenter for the start screen. It assigns itself as the model's only OnChanged handler,
 * replacing any earlier one, and turns each action into a view call by casting data to bool. The
 * remaining methods forward button presses to the model.
 */
using Engine;

namespace Kitchen {
	public class StartScreenPresenter : IStartScreenPresenter {
		private IStartScreenModel _model;
		private StartScreenView _view;

		#region IPresenter impl

		public IStartScreenModel model {
			get { return _model; }
		}

		public StartScreenView view {
			get { return _view; }
		}

		public void init(IWindowModel model, IWindowView view) {
			_model = (IStartScreenModel) model;
			_model.OnChanged = ModelChanged;
			_view = (StartScreenView)view;
		}

		#endregion

		private void ModelChanged(string action, object data, object obj2) {
			switch (action) {
				case StartScreenAction.USER_LOGIN_CHANGED:
					_view.UpdateFBLogButtonState((bool)data);
					break;
				case StartScreenAction.TOGGLE_BUTTONS_INTERACTIBILITY:
					_view.ToggleButtonsInteractability((bool)data);
					break;
			}
		}

		public void destroy() {

		}

		public void StartGame() {
			_model.startGame();
		}

		public void LogIn() {
			_model.LogIn();
		}

		public void LogOut() {
			_model.LogOut();
		}
	}
}
