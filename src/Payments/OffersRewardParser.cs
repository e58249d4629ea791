using System.Xml;
using utils;
using Xmls;
using Zenject;

namespace Payments
{
	/// <summary>
	/// purpose:
	/// extract reward for a payment considering overriding settings
	/// </summary>
	public class OffersRewardParser : ActionsAndOffersRewardParser
	{
		[Inject]
		readonly OffersXmlWrapper _offersXml;

		/// <summary>
		/// Looks up the override node for this payment in the offers XML.
		/// </summary>
		protected override XmlNode getData(string paymentId)
		{
			return _offersXml.getOffer(paymentId);
		}
	}
}
