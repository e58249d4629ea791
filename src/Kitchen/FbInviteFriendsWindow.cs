/*
 * Window for the invite-friends popup; it only passes model, view and presenter to the base
 * Window.
 */
using Engine;

namespace Kitchen
{
    public class FbInviteFriendsWindow : Window
    {
        public FbInviteFriendsWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model,
            view, presenter)
        {
        }
    }
}
