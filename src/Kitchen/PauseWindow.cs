/*
 * Pause window type that binds the given model, view and presenter through the Window base.
 */
using Engine;

namespace Kitchen
{
    public class PauseWindow : Window
    {
        public PauseWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
