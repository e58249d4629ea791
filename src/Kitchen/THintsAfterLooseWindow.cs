/*
 * Window type for the hint popup; its constructor only passes model, view and presenter to the
 * base Window.
 */
using Engine;

namespace Kitchen
{
    public class THintsAfterLooseWindow : Window
    {
        public THintsAfterLooseWindow(Engine.IWindowModel model, Engine.IWindowView view, Engine.IWindowPresenter presenter)
            : base(model, view, presenter)
        {
        }
    }
}
