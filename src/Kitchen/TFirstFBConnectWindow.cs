/*
 * Window type whose constructor only hands model, view and presenter to the base Engine.Window.
 */
using Engine;

namespace Kitchen
{
    public class TFirstFBConnectWindow : Window
    {
        public TFirstFBConnectWindow(Engine.IWindowModel model, Engine.IWindowView view, Engine.IWindowPresenter presenter)
            : base(model, view, presenter)
        {
        }
    }
}
