/*
 * Presenter for the offer-wall close popup, adding only a close-press handler.
 */
namespace Kitchen
{
	public interface IAdOfferWallClosePopupPresenter : Engine.IWindowPresenter
	{
		void closePressed();
	}
}
