using Engine;

namespace Kitchen
{
    /// <summary>
    /// Window shell for the opened blockpost; behaviour lives in its model, view and presenter.
    /// </summary>
    public class TOpenBlockpostWindow : Window
    {
        public TOpenBlockpostWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view,
            presenter)
        {
        }
    }
}
