/*
 * Presenter for the invite and close presses.
 */
namespace Kitchen
{
	public interface IFbInviteFriendsWindowPresenter : Engine.IWindowPresenter
	{
		void closePressed();
		void invitePressed();
	}
}
