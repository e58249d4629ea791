/*
 * Presenter reacting to the close, privacy and terms presses of the agreement popup.
 */
namespace Kitchen
{
	public interface IAgreementPopupPresenter : Engine.IWindowPresenter
	{
		void closePressed();
		void privacyPressed();
		void termsPressed();
	}
}
