using System.Xml;
using Engine;
using externalLib;
using LitJson;
using Server;

namespace Xmls
{
	/// <summary>
	/// The special offers (xml/specialOffers): the lottery's reward coefficients and the buy-again
	/// ("next benefit") offer: a wait after a purchase, its duration, its reward multiplier and
	/// the bank payments it covers.
	/// </summary>
	public class SpecialOffersWrapper : XmlWrapper
	{
		/// <summary>
		/// The state "s" of the buy-again offer, as TOfferBuyAgain stores it.
		/// </summary>
		public enum BenefitOfferStatus
		{
			Waiting = 0,
			Active = 1,
			Received = 2
		}

		private const string PREFS_KEY = "next_benefit_offer";

		public SpecialOffersWrapper(IResourceManager resourceManager) : base(resourceManager, "xml/specialOffers")
		{
		}

		public XmlNode getLottery()
		{
			return root["lottery"];
		}

		/// <summary>
		/// {"bn": offer}: the stored buy-again offer, or a new waiting one made from the data and
		/// stored: s (status), a (seconds to wait), y (duration), c (multiplier), g and m (the
		/// gold and money payment ids). "bn" is empty when the data has no such offer.
		/// </summary>
		public JsonData getNextBenefitData()
		{
			var result = new JsonData();
			result.SetJsonType(JsonType.Object);
			XmlNode benefit = root["benefit"];
			if (PlayerPrefsModifyHelper.HasKey(PREFS_KEY))
			{
				result["bn"] = Json.ToObject(PlayerPrefsModifyHelper.GetString(PREFS_KEY));
			}
			else if (benefit != null)
			{
				var offer = new JsonData();
				offer["s"] = (int)BenefitOfferStatus.Waiting;
				offer["a"] = int.Parse(attr(benefit, "wait"));
				offer["y"] = int.Parse(attr(benefit, "duration"));
				offer["c"] = int.Parse(attr(benefit, "coefficient"));
				offer["g"] = ids(attr(benefit, "gold"));
				offer["m"] = ids(attr(benefit, "money"));
				PlayerPrefsModifyHelper.SetString(PREFS_KEY, offer.ToJson());
				result["bn"] = offer;
			}
			else
			{
				result["bn"] = new JsonData();
				result["bn"].SetJsonType(JsonType.Object);
			}
			return result;
		}

		private static JsonData ids(string csv)
		{
			var list = new JsonData();
			list.SetJsonType(JsonType.Array);
			foreach (string id in csv.Split(','))
				list.Add(id);
			return list;
		}
	}
}
