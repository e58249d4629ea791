/*
 * Window wrapper that passes the level-goals model, view and presenter to the base constructor.
 */
using Engine;

namespace Kitchen
{
    public class LevelGoalsPopup : Window
    {
		public LevelGoalsPopup( IWindowModel model, IWindowView view, IWindowPresenter presenter ) : base( model, view, presenter ) {}
    }
}
