using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Engine;
using LitJson;
using Server;

namespace Xmls
{
	/// <summary>
	/// The offers (xml/offers): price, discount, timing and rewards of each offer.
	/// </summary>
	public class OffersXmlWrapper : XmlWrapper
	{
		public OffersXmlWrapper(IResourceManager resourceManager) : base(resourceManager, "xml/offers")
		{
		}

		public List<XmlNode> getOffers()
		{
			return children(root, "offer");
		}

		/// <summary>
		/// An offer by id, or null.
		/// </summary>
		public XmlNode getOffer(string id)
		{
			return childBy(root, "id", id);
		}

		/// <summary>
		/// The offers open to the user now (by the offline server's offer catalogue and the
		/// user's active actions), keyed by offer id in the login answer's offer format: i, pt
		/// (price type), t (title), p (price), op (old price), d (discount), at (active time), ls
		/// (starting level), wa (window time) and r, the numbered rewards: money, gold, energy as
		/// 30999, energy_no_limit as nt, and the reward items by id.
		/// </summary>
		public JsonData getActiveActionsList()
		{
			var result = new JsonData();
			result.SetJsonType(JsonType.Object);
			foreach (int id in SOfferCatalog.getAvailable(LocalServer.instance.user.getActiveActionData()).Keys)
			{
				XmlNode offer = getOffer(id.ToString());
				var data = new JsonData();
				data["i"] = id;
				string[,] fields = { { "pt", "price_type" }, { "t", "title" }, { "p", "price" }, { "op", "old_price" }, { "d", "discount" }, { "at", "active_time" }, { "ls", "level_id_start" }, { "wa", "window_time_active" } };
				for (int i = 0; i < fields.GetLength(0); i++)
				{
					if (offer.Attributes[fields[i, 1]] != null)
						data[fields[i, 0]] = value(attr(offer, fields[i, 1]));
				}
				var rewards = new JsonData();
				rewards.SetJsonType(JsonType.Object);
				XmlNode reward = offer["reward"];
				string[,] currencies = { { "money", "money" }, { "gold", "gold" }, { "energy", "30999" }, { "energy_no_limit", "nt" } };
				for (int i = 0; i < currencies.GetLength(0); i++)
				{
					if (reward != null && reward.Attributes[currencies[i, 0]] != null)
						rewards[(rewards.Count + 1).ToString()] = single(currencies[i, 1], value(attr(reward, currencies[i, 0])));
				}
				foreach (XmlNode item in children(reward != null ? reward["items"] : null, "item"))
					rewards[(rewards.Count + 1).ToString()] = single(attr(item, "id"), value(attr(item, "value")));
				data["r"] = rewards;
				result[id.ToString()] = data;
			}
			return result;
		}

		private static JsonData single(string key, JsonData value)
		{
			var data = new JsonData();
			data[key] = value;
			return data;
		}

		/// <summary>
		/// Whole numbers as int, other numbers as double, anything else as text.
		/// </summary>
		private static JsonData value(string text)
		{
			int whole;
			double number;
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
				return new JsonData(whole);
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return new JsonData(number);
			return new JsonData(text);
		}
	}
}
