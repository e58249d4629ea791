/*
 * Window type for the new shop screen; it only passes its parts to Window.
 */
using Engine;

namespace ui.NewShopWindow
{
	public class TNewShopWindow : Window
	{
		public TNewShopWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter) { }
	}
}
