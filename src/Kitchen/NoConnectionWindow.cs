/*
 * Window type for the connection-error screen; it only passes its parts to Window.
 */
using Engine;

namespace Kitchen
{
	public class NoConnectionWindow : Window
	{
		public NoConnectionWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter)
			: base(model, view, presenter)
		{
		}
	}
}
