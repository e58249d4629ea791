/*
 * Window type for the bank offer screen; it only passes its parts to Window.
 */
using Engine;

namespace Kitchen
{
    public class TOfferAfterBank : Window
    {
        public TOfferAfterBank(IWindowModel model, IWindowView view, IWindowPresenter presenter)
            : base(model, view, presenter)
        {
        }
    }
}
