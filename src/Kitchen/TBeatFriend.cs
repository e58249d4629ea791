/*
 * Combines the friend-notification model, view and presenter into a Window, adding nothing to the
 * base class.
 */
using Engine;

namespace Kitchen
{
    public class TBeatFriend : Window
    {
        public TBeatFriend(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
