/*
 * Window wrapper that passes the level-complete model, view and presenter to the base constructor.
 */
using Engine;

namespace Kitchen
{
    public class LevelCompletePopup : Window
    {
		public LevelCompletePopup( IWindowModel model, IWindowView view, IWindowPresenter presenter ) : base( model, view, presenter ) {}
    }
}
