/*
 * Window wrapper that passes the language picker's model, view and presenter to the base window.
 */
using Engine;

namespace Kitchen
{
    public class LangsWindow : Window
    {
        public LangsWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view,
            presenter)
        {
        }
    }
}
