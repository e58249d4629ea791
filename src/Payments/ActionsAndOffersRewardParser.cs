/*
 * Builds the reward list for an action or offer payment. A subclass's getData looks up the model
 * for the payment's id, and a missing model gives an empty list. Otherwise the model's own type
 * and count come first. Then come the attributes of its reward child, in the order of _types. Last
 * come the entries under reward/items, marked as items. A reward2 child is only logged.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;
using utils;
using Zenject;

namespace Payments
{
	/// <summary>
	/// purpose:
	/// extract reward for a payment considering overriding settings
	/// </summary>
	public abstract class ActionsAndOffersRewardParser : RewardParser
	{
		[Inject]
		readonly ILog _log;

		/// <summary>
		/// Returns the model for the payment id, or null when none exists, which makes getRewards
		/// return an empty list.
		/// </summary>
		protected abstract XmlNode getData(string paymentId);

		/// <summary>
		/// Rewards from the reward element appear in this array's order, whatever order the
		/// attributes have in the XML.
		/// </summary>
		string[] _types = new[]{"money", "gold", "keys", "energy", "energy_no_limit", "energy_max", "energy_add_max"};

		public List<PaymentReward> getRewards(XmlNode payment)
		{
			var rewards = new List<PaymentReward>();

			var paymentId = XmlDataAdapter.attrAsString(payment, "id");

			var model = getData(paymentId);
			if (model != null)
			{
				if (model["reward2"] != null)
				{
					_log.logErrorFormat("reward2 ignored: paymentId={0}", paymentId);
				}

				var type = XmlDataAdapter.attrAsString(model, "type");
				var count = XmlDataAdapter.attrAsString(model, "count");
				// An empty or "0" count adds nothing. For example, count="20" with type="intro"
				// adds ("intro", "20").
				if (!string.IsNullOrEmpty(count) && count != "0")
				{//collect properties like <action id="rescue_ralpha" type="intro" rate="-1" price="USD FREE" count="20" params="" />
					rewards.Add(new PaymentReward(type, count));
				}

				// From here on, model refers to the reward child rather than the payment model
				// itself.
				model = model["reward"];
				if (model != null)
				{
					for (int i = 0; i < _types.Length; ++i)
					{
						type = _types[i];
						if (XmlDataAdapter.hasOwnProperty(model, type))
						{
							count = XmlDataAdapter.attrAsString(model, type);
							// energy="max" is reported as type energy_max with count "max".
							if (type == "energy" && count == "max")
							{
								type = "energy_max";
							}
							if (!string.IsNullOrEmpty(count) && count != "0")
							{
								rewards.Add(new PaymentReward(type, count));
							}
						}
					}

					var node = model["items"];
					if (node != null)
					{
						var nodes = XmlDataAdapter.getChildrenOfType(node, "item");
						for (int i = 0; i < nodes.Count; ++i)
						{
							var item = nodes[i];
							// Items are added with no empty or zero check.
							rewards.Add(new PaymentReward(XmlDataAdapter.attrAsString(item, "id"), XmlDataAdapter.attrAsString(item, "value"), true));
						}
					}
				}
			}

			return rewards;
		}
	}
}
