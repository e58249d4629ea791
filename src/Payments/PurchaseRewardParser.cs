/*
 * Turns a purchase node into rewards. The payment's own type and count are always added, even when
 * empty.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;
using utils;
using Zenject;

namespace Payments
{
	/// purpose:
	/// extract reward for a payment considering overriding settings
	public class PurchaseRewardParser : RewardParser
	{
		[Inject]
		readonly ILog _log;

		public List<PaymentReward> getRewards(XmlNode payment)
		{
			var rewards = new List<PaymentReward>();

			var type = XmlDataAdapter.attrAsString(payment, "type");
			var count = XmlDataAdapter.attrAsString(payment, "count");

			// Energy subtypes are remapped: "setmax" becomes energy_add_max, "infinity" becomes
			// energy_no_limit, and any other subtype leaves "energy".
			if (type == "energy")
			{
				var subtype = XmlDataAdapter.attrAsString(payment, "subtype");
				switch(subtype)
				{
					case "setmax":
						type = PaymentReward.REWARD_TYPE_ENERGY_ADD_MAX;
						break;
					case "infinity":
						type = PaymentReward.REWARD_TYPE_ENERGY_NO_LIMIT;
						break;
				}
			}

			rewards.Add(new PaymentReward(type, count));

			XmlElement bonus = payment["bonus"];
			if (bonus != null)
			{
				XmlElement energy = bonus["energy"];
				if (energy != null)
				{
					var infinity = XmlDataAdapter.attrAsString(energy, "infinity");
					// For example, type="gold" count="100" with bonus energy infinity="3" gives
					// ("gold","100") and ("energy_no_limit","3"), while infinity="0" adds nothing.
					if(!string.IsNullOrEmpty(infinity) && infinity != "0")
					{
						rewards.Add(new PaymentReward(PaymentReward.REWARD_TYPE_ENERGY_NO_LIMIT, infinity));
					}
				}
			}

			return rewards;
		}
	}
}
