/*
 * View that hands its close and invite button presses to the presenter given in init.
 */
using Engine;

namespace Kitchen
{
    public class FbInviteFriendsWindowView : UnityEngine.MonoBehaviour, IWindowView
    {
        private FbInviteFriendsWindowPresenter _presenter;

        public UnityEngine.GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // The cast is to the concrete presenter class, so any other IWindowPresenter makes
            // init throw InvalidCastException.
            _presenter = (FbInviteFriendsWindowPresenter) presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void invitePressed()
        {
            _presenter.invitePressed();
        }
    }
}
