/*
 * Presenter for the premium-buy, buy, ask and close presses.
 */
namespace Kitchen
{
	public interface IBuyItemPresenter : Engine.IWindowPresenter
	{
		void buyPremiumPressed();
		void buyPressed();
		void askPressed();
        void closePressed();
	}
}
