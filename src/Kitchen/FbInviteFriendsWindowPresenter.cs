/*
 * Forwards the popup's close and invite presses to the model stored in init. init must run first,
 * since both handlers use that model; the view argument is ignored.
 */
using Engine;

namespace Kitchen
{
    public class FbInviteFriendsWindowPresenter : IFbInviteFriendsWindowPresenter
    {
        private IFbInviteFriendsWindowModel _model;

        public FbInviteFriendsWindowPresenter()
        {
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IFbInviteFriendsWindowModel) model;
        }

        public void closePressed()
        {
            _model.close();
        }

        public void invitePressed()
        {
            _model.inviteFriends();
        }

        public void destroy()
        {
        }
    }
}
