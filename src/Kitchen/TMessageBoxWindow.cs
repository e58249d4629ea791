/*
 * Window type that joins the message box's model, view and presenter through the base Window.
 */
using Engine;

namespace Kitchen
{
    public class TMessageBoxWindow : Window
    {
        public TMessageBoxWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
