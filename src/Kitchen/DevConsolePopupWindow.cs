/*
 * Window subclass that adds nothing to the base constructor.
 */
using Engine;

namespace Kitchen
{
	public class DevConsolePopupWindow:Window
	{
		public DevConsolePopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter): base(model, view, presenter)
		{
		}
	}
}
