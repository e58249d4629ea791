/*
 * Declares the contract that reads one payment XML node and returns the rewards it grants as a
 * list.
 */
using System.Collections.Generic;
using System.Xml;

namespace Payments
{
	public interface RewardParser
	{
		List<PaymentReward> getRewards (XmlNode payment);
	}
}
