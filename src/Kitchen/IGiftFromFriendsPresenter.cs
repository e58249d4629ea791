/*
 * Presenter adding close and get presses to ITourneyGiftGeneralPresenter.
 */
namespace Kitchen
{
	public interface IGiftFromFriendsPresenter : ITourneyGiftGeneralPresenter, Engine.IWindowPresenter
	{
		void closePressed();
		void getPressed();
	}
}
