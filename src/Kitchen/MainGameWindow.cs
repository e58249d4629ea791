/*
 * Main game window that only passes its model, view and presenter to Window.
 */
using Engine;

namespace Kitchen
{
	public class MainGameWindow : Window
	{
		#region Starters
		public MainGameWindow (IWindowModel model, IWindowView view, IWindowPresenter presenter) : base (model, view, presenter)
		{
		}
		#endregion
	}
}
