/*
 * Holds one map post's id and XML node. update recomputes whether the post is active and then
 * notifies OnUpdated; GetPrice reads the price attribute.
 */
using System.Xml;
using Engine;

namespace mapLib
{
	public class Post
	{
		private readonly int _id;
		private readonly XmlNode _xml;
		private readonly ILog _log;

		public System.Action OnUpdated;

		public Post(int id, XmlNode xml, ILog log)
		{
			_id = id;
			_xml = xml;
			_log = log;
		}

		public bool isActived
		{
			get; private set;
		}

		public int Id
		{
			get{return _id;}
		}

		public void update (int xmlPostCount, int userLevel, int userPostBlockLevel) {
			if (_id < xmlPostCount && _xml != null)
			{
				int postLevel = int.Parse(_xml.Attributes["level"].Value);
				// Active when the level attribute equals the game user's postBlockLevel and
				// userLevel is above it; for example level 3, block 3 and user level 5 give
				// active.
				isActived = userLevel > app.Game.instance.user.postBlockLevel && postLevel == app.Game.instance.user.postBlockLevel;
			}
			else
			{
				// A post at or beyond the XML count, or one without XML, is never active.
				isActived = false;
			}

			WindowModelHelper.Call(OnUpdated);
		}

		public int GetPrice()
		{
			return utils.XmlDataAdapter.attrAsInt(_xml, "price");
		}
	}
}
