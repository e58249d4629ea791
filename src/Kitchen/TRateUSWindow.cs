/*
 * Window type for the rate-us popup, built entirely by the Window base.
 */
using Engine;

namespace Kitchen
{
    public class TRateUSWindow : Window
    {
        public TRateUSWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
