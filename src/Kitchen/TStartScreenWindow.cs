/*
 * Window type that bundles the start screen's model, view and presenter.
 */
using Engine;

namespace Kitchen {
	public class TStartScreenWindow : Window {
		public TStartScreenWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter) {

		}
	}
}
