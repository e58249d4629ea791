/*
 * Window type for the gift window; it only passes model, view and presenter to the base Window.
 */
using Engine;

namespace Kitchen
{
    public class GiftWindow : Window
    {
        public GiftWindow(Engine.IWindowModel model, Engine.IWindowView view, Engine.IWindowPresenter presenter) :
            base(model, view,presenter)
        {
        }
    }
}
