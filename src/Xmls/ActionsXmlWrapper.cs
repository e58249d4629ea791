using System.Xml;
using Engine;
using Engine.Time;

namespace Xmls
{
	/// <summary>
	/// The sale actions (xml/actions): each action's start time (unix seconds) and the reward its
	/// payment gives.
	/// </summary>
	public class ActionsXmlWrapper : XmlWrapper
	{
		private readonly ITime _time;

		public ActionsXmlWrapper(IResourceManager resourceManager, ITime time) : base(resourceManager, "xml/actions")
		{
			_time = time;
		}

		/// <summary>
		/// An action by id, or null.
		/// </summary>
		public XmlNode getAction(string id)
		{
			return childBy(root, "id", id);
		}

		/// <summary>
		/// Seconds until the action starts; zero or less when it has started or is unknown.
		/// </summary>
		public int getTimeToStartAction(string id)
		{
			string start = attr(getAction(id), "start_time");
			return start == string.Empty ? 0 : int.Parse(start) - _time.unixTimeStamp();
		}
	}
}
