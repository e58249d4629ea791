/*
 * Presenter handling the close and share presses of the beat-friend window.
 */
namespace Kitchen
{
	public interface IBeatFriendPresenter : Engine.IWindowPresenter
	{
		void closePressed();
		void sharePressed();
	}
}
