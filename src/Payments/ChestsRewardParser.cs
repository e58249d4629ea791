/*
 * Looks up the sub-chest named by the payment's integer id and sub attributes, and turns each
 * reward child into a PaymentReward. An energy reward whose type attribute is "unlimit" becomes
 * energy_no_limit. Counts are added unfiltered, and no sub-chest means an empty list.
 */
using System.Collections.Generic;
using System.Xml;
using utils;
using Xmls;
using Zenject;

namespace Payments
{
	public class ChestsRewardParser : RewardParser
	{
		[Inject]
		readonly GameXmlWrapper _gameXml;
	
		public List<PaymentReward> getRewards( XmlNode payment)
		{
			var rewards = new List<PaymentReward>();

			var chestId = XmlDataAdapter.attrAsInt( payment, "id" );
			var subId = XmlDataAdapter.attrAsInt( payment, "sub" );
			var model = _gameXml.getSubChest( chestId, subId );

			if (model != null)
			{
				var nodes = XmlDataAdapter.getChildrenOfType(model, "reward");
				for (int i = 0; i < nodes.Count; ++i)
				{
					var node = nodes[i];
					var type = XmlDataAdapter.attrAsString(node, "id");
					var count = XmlDataAdapter.attrAsString(node, "count");
					if (type == "energy")
					{
						var subtype = XmlDataAdapter.attrAsString(node, "type");
						if (subtype == "unlimit")
							type = "energy_no_limit";
					}
					rewards.Add(new PaymentReward(type, count));
				}				
			}
			return rewards;
		}
	}
}
