/*
 * Window type for the start-level popup, built from a model, view and presenter.
 */
using Engine;

namespace Kitchen
{
	public class StartLevelWindow : Window
	{
		public

		StartLevelWindow (IWindowModel model, IWindowView view,IWindowPresenter presenter)
			: base (model, view, presenter)
		{
		}
	}
}
