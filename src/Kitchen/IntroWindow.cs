/*
 * Window wrapper that passes the intro model, view and presenter to the base constructor.
 */
using Engine;

namespace Kitchen
{
    public class IntroWindow : Window
    {
		public IntroWindow( IWindowModel model, IWindowView view, IWindowPresenter presenter ) : base( model, view, presenter ) {}
    }
}
