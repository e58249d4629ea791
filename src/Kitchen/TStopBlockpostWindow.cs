/*
 * Window type for the blocked-post popup; it hands its model, view and presenter to Window
 * unchanged.
 */
using Engine;

namespace Kitchen
{
    public class TStopBlockpostWindow : Window
    {
        public TStopBlockpostWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view,
            presenter)
        {
        }
    }
}
