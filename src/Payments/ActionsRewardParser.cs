using System.Xml;
using Xmls;
using Zenject;

namespace Payments
{
	/// <summary>
	/// purpose:
	/// extract reward for a payment considering overriding settings
	/// </summary>
	public class ActionsRewardParser : ActionsAndOffersRewardParser
	{
		[Inject]
		readonly ActionsXmlWrapper _actionsXml;

		/// <summary>
		/// Looks up the override node for this payment in the actions XML.
		/// </summary>
		protected override XmlNode getData(string paymentId)
		{
			return _actionsXml.getAction(paymentId);
		}
	}
}
