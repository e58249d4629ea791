/*
 * Window type for the fortune wheel popup; it only passes model, view and presenter to the base
 * Window.
 */
using Engine;

namespace Kitchen
{
    public class FortuneWheelPopupWindow : Window
    {
        public FortuneWheelPopupWindow(Engine.IWindowModel model, Engine.IWindowView view, Engine.IWindowPresenter presenter) :
            base(model, view,presenter)
        {
        }
    }
}
