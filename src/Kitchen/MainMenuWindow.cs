using Engine;

namespace Kitchen
{
	/// <summary>
	/// Main menu window shell: the map with its panels; behaviour lives in its model, view and
	/// presenter.
	/// </summary>
	public class MainMenuWindow : Window
	{
		public MainMenuWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
		{
		}
	}
}
