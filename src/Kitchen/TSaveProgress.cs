/*
 * Window type for the save-progress panel, built entirely by the Window base.
 */
using Engine;
namespace Kitchen
{
    public class TSaveProgress : Window
    {
        public TSaveProgress(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
