/*
 * Window subclass that only hands its model, view and presenter to Window.
 */
using Engine;

namespace Kitchen
{
    public class TViralQuest : Window
    {
        public TViralQuest(IWindowModel model, IWindowView view, IWindowPresenter presenter)
            : base(model, view, presenter)
        {
        }
    }
}
