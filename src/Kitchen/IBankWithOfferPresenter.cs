/*
 * Mirrors IBankPresenter, but its model property returns an IBankWithOfferModel.
 */
using System.Xml;

namespace Kitchen
{
	public interface IBankWithOfferPresenter : Engine.IWindowPresenter
	{
		void closePressed();

		IBankWithOfferModel model { get; }

		void buyItem(XmlNode data);
	}
}
