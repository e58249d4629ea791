/*
 * Window type for the platter tutorial; all of its behaviour comes from the Window base with its
 * model, view and presenter.
 */
using Engine;

namespace Kitchen
{ 
    public class PlatterTutorialWindow : Window
    {
        public PlatterTutorialWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
