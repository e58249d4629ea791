/*
 * Bundles the tutorial-complete model, view and presenter into one window.
 */
using Engine;

namespace Kitchen
{
	public class TutorialCompleteWindow : Window
	{
		public TutorialCompleteWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter) { }
    }
}
