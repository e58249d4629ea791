/*
 * Partial window model for the offer-wall close popup, adding only close.
 */
namespace Kitchen
{
	public partial interface IAdOfferWallClosePopupModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
	}
}
