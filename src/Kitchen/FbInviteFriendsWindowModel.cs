/*
 * Model for the invite-friends popup. close shuts the window, and inviteFriends starts an invite
 * through the social manager and then shuts the window.
 */
using Engine;
using Social;

namespace Kitchen
{
    public class FbInviteFriendsWindowModel : IFbInviteFriendsWindowModel
    {
        private readonly ISocialManager _socialManager;
        private readonly IUIManager _uiManager;

        public FbInviteFriendsWindowModel(IUIManager uiManager, ISocialManager socialManager)
        {
            _uiManager = uiManager;
            _socialManager = socialManager;
        }

        public System.Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
        }

        public void close()
        {
            _uiManager.closeWindow(this);
        }

        public void inviteFriends()
        {
            // A null callback is passed and the window closes straight away, without waiting for
            // the invite to finish.
            _socialManager.inviteFriend(null);
            _uiManager.closeWindow(this);
        }

        public void destroy()
        {
        }
    }
}
