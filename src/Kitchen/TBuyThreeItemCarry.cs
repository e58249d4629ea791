/*
 * Window subclass that only hands its model, view and presenter to the base Window.
 */
using Engine;

namespace Kitchen
{
    public class TBuyThreeItemCarry : Window
    {
        public TBuyThreeItemCarry(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
