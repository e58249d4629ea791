/*
 * Window subclass that only passes its model, view and presenter to Window.
 */
using Engine;

namespace Kitchen
{
    public class WinTasksPopupWindow : Window
    {
        public WinTasksPopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter)
            : base(model, view, presenter)
        {
        }
    }
}
