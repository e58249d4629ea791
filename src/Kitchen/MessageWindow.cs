/*
 * Window type that joins the message window's model, view and presenter through the base Window.
 */
using Engine;

namespace Kitchen
{
    public class MessageWindow : Window
    {
        public MessageWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
