/*
 * Presenter for the invite friends popup that casts the window model in init and forwards receive
 * and close presses to it. The model then closes the window with a receive or cancel result.
 */
using Engine;

namespace Kitchen
{
    public class InviteFriendsPopupPresenter : IInviteFriendsPopupPresenter
    {
        private IInviteFriendsPopupModel _model;
        public IInviteFriendsPopupModel model => _model;
        
        public void init(Engine.IWindowModel model, Engine.IWindowView view)
        {
            _model = (IInviteFriendsPopupModel) model;
        }

        public void receivePressed()
        {
            _model.receive();
        }

        public void closePressed()
        {
            _model.close();
        }

        public void destroy()
        {
        }
    }
}
