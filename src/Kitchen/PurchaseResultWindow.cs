/*
 * Window type for the purchase result message box, built entirely by the Window base.
 */
using Engine;

namespace Kitchen
{
    public class PurchaseResultWindow : Window
    {
        public PurchaseResultWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
