/*
 * Presenter for the exchange click and the close press.
 */
namespace Kitchen
{
	public interface ILotteryExchangeWindowPresenter : Engine.IWindowPresenter
	{
		void closePressed();
		void onExchangeClick();
	}
}
