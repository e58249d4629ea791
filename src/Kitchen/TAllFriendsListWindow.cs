/*
 * Window type for the friends list; it passes its model, view and presenter unchanged to Window.
 */
using Engine;

namespace Kitchen
{
    public class TAllFriendsListWindow : Window
    {
        public TAllFriendsListWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
