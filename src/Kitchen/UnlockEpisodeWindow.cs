/*
 * Bundles the unlock-episode model, view and presenter into one window.
 */
using Engine;

namespace Kitchen
{
	public class UnlockEpisodeWindow : Window
	{
		public UnlockEpisodeWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter) { }
	}
}
