/*
 * Combines the bonus animation model, view and presenter into a Window with no behaviour of its
 * own.
 */
using Engine;

namespace Kitchen
{
    public class BonusElementAnimationWindow : Window
    {
        public BonusElementAnimationWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
