/*
 * Window type for the invite friends popup that only passes model, view and presenter to the base
 * Window.
 */
using Engine;

namespace Kitchen
{
    public class TInviteFriends : Window
    {
        public TInviteFriends(Engine.IWindowModel model, Engine.IWindowView view, Engine.IWindowPresenter presenter) :
            base(model, view, presenter)
        {
        }
    }
}
