/*
 * Presenter for the close and receive presses, where receive carries a share flag.
 */
namespace Kitchen
{
	public interface IDailyBonusPresenter : Engine.IWindowPresenter
	{
		void closePressed();
		void receivePressed(bool isShare);
	}
}
