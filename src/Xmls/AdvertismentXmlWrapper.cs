using System.Collections.Generic;
using System.Xml;
using Engine;

namespace Xmls
{
	/// <summary>
	/// The rewarded ads (xml/advertisment): the reward for each ad tag and, per attempt, the fortune
	/// wheel's sector chances (in percent) and prizes.
	/// </summary>
	public class AdvertismentXmlWrapper : XmlWrapper
	{
		public AdvertismentXmlWrapper(IResourceManager resourceManager) : base(resourceManager, "xml/advertisment")
		{
		}

		public bool IsLoaded
		{
			get { return root != null; }
		}

		/// <summary>
		/// The reward of an ad tag (money, gold, keys, energy attributes), or null.
		/// </summary>
		public XmlNode getAdReward(string tag)
		{
			return childBy(root["rewards"], "tag", tag);
		}

		/// <summary>
		/// Sector id to chance for the wheel's attempt; the last attempt in the data serves later
		/// ones.
		/// </summary>
		public Dictionary<int, int> getWheelAdsByDay(int attempt)
		{
			var result = new Dictionary<int, int>();
			foreach (XmlNode sector in children(wheelAttempt(attempt)["chances"], "sector"))
				result[int.Parse(attr(sector, "id"))] = int.Parse(attr(sector, "chance"));
			return result;
		}

		/// <summary>
		/// The prizes of the wheel's attempt: "reward" children with id (sector), type and qty.
		/// </summary>
		public XmlNode getWheelRewardByAttempt(int attempt)
		{
			return wheelAttempt(attempt)["rewards"];
		}

		private XmlNode wheelAttempt(int attempt)
		{
			List<XmlNode> attempts = children(root["wheel"], "attempt");
			return childBy(root["wheel"], "id", attempt.ToString()) ?? attempts[attempts.Count - 1];
		}
	}
}
