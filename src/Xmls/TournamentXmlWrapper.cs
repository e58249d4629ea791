using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Engine;

namespace Xmls
{
	/// <summary>
	/// The running tournament (xml/tournament): its start_time and end_time in unix seconds and its
	/// rewards by place ("reward" children with place and value).
	/// </summary>
	public class TournamentXmlWrapper : XmlWrapper
	{
		public TournamentXmlWrapper(IResourceManager resourceManager) : base(resourceManager, "xml/tournament")
		{
		}

		/// <summary>
		/// A numeric attribute of the tournament; 0 when it has none.
		/// </summary>
		public double getTourAttribute(string name)
		{
			string value = attr(root, name);
			return value == string.Empty ? 0 : double.Parse(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The reward value of each place, first place first; empty when there are none.
		/// </summary>
		public int[] getRewards()
		{
			List<XmlNode> rewards = children(root, "reward");
			rewards.Sort((a, b) => int.Parse(attr(a, "place")).CompareTo(int.Parse(attr(b, "place"))));
			return rewards.ConvertAll(x => int.Parse(attr(x, "value"))).ToArray();
		}
	}
}
