/*
 * Joins the error popup model, view and presenter into a Window.
 */
using Engine;

namespace Kitchen {
    public class ErrorPopupWindow : Window {
        public ErrorPopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter) {
        }
    }
}
