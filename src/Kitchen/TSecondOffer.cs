/*
 * Window that ties a second-offer model, view and presenter together.
 */
using Engine;

namespace Kitchen {
    public class TSecondOffer : Window {
        public TSecondOffer(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter) {}
    }
}
