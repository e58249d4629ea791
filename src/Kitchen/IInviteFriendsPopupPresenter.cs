/*
 * Presenter for the receive and close presses.
 */
namespace Kitchen
{
	public interface IInviteFriendsPopupPresenter : Engine.IWindowPresenter
	{
		void receivePressed();
		void closePressed();
	}
}
