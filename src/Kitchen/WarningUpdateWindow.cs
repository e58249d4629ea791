/*
 * Bundles the update-warning model, view and presenter into one window.
 */
using Engine;

namespace Kitchen
{
	public class WarningUpdateWindow : Window
	{
		public WarningUpdateWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter) { }
	}
}
