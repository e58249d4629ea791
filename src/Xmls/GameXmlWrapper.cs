using System;
using System.Collections.Generic;
using System.Xml;
using Engine;
using Kitchen;

namespace Xmls
{
	/// <summary>
	/// The game data (xml/game): items and products, in-game boosters, maps with their floors,
	/// levels and blockposts, bonus levels, tasks, chests, the tutorial, the cook book and the
	/// smaller tables the game reads through the indexer.
	/// </summary>
	public class GameXmlWrapper : XmlWrapper
	{
		private Dictionary<int, int> _multishapeItems = new Dictionary<int, int>();

		public GameXmlWrapper(IResourceManager resourceManager) : base(resourceManager, "xml/game")
		{
		}

		/// <summary>
		/// The section of the game data with this name, e.g. "maps" or "locations"; null when the
		/// data has none.
		/// </summary>
		public XmlElement this[string name]
		{
			get { return root[name]; }
		}

		/// <summary>
		/// An entry of "items" (a device, a product, a booster...) by id, or null.
		/// </summary>
		public XmlNode getItem(int id)
		{
			return childBy(root["items"], "id", id.ToString());
		}

		/// <summary>
		/// An entry of "ingameItems" (the boosters used during a level) by id, or null.
		/// </summary>
		public XmlNode getIngameItem(int id)
		{
			return childBy(root["ingameItems"], "id", id.ToString());
		}

		/// <summary>
		/// The entries of "items" with this element name ("item" for devices, "prod" for products,
		/// "continuation"...), as copies when clone is set.
		/// </summary>
		public List<XmlNode> getItemsOfType(string type, bool clone = false)
		{
			return copies(children(root["items"], type), clone);
		}

		/// <summary>
		/// The entries of "items" whose type attribute has this value, e.g. "boost".
		/// </summary>
		public List<XmlNode> getItemsWithTypeAttribute(string type, bool clone = false)
		{
			return copies(children(root["items"]).FindAll(x => attr(x, "type") == type), clone);
		}

		/// <summary>
		/// A level of "locations", or of "bonusLevels" for a bonus level, by id; null when there
		/// is none.
		/// </summary>
		public XmlNode getLocation(string locationId, bool isBonusLevel = false)
		{
			return childBy(root[isBonusLevel ? "bonusLevels" : "locations"], "id", locationId);
		}

		/// <summary>
		/// The tutorial's checkpoint labels in order, from its checkPoint attribute.
		/// </summary>
		public string[] getTutorialCheckpoints()
		{
			return attr(root["tutorial"], "checkPoint").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// The first tutorial step of a checkpoint label, or null.
		/// </summary>
		public XmlNode getTutorialStepByLabel(string label)
		{
			return childBy(root["tutorial"], "label", label);
		}

		/// <summary>
		/// Maps each product that has a "multishape" child to that child's id: products sharing the
		/// id are the shapes one recipe can be cooked in.
		/// </summary>
		public void initMultishapeItems()
		{
			_multishapeItems = new Dictionary<int, int>();
			foreach (XmlNode item in children(root["items"]))
			{
				XmlNode shape = item["multishape"];
				if (shape != null)
					_multishapeItems[int.Parse(attr(item, "id"))] = int.Parse(attr(shape, "id"));
			}
		}

		public Dictionary<int, int> getMultishapeItems
		{
			get { return _multishapeItems; }
		}

		/// <summary>
		/// The dishes (products with a recipe) that open on one of the map's levels, by their
		/// openAt attribute.
		/// </summary>
		public List<int> getNewDishesForMap(int mapId)
		{
			var result = new List<int>();
			XmlNode map = childBy(root["maps"], "id", mapId.ToString());
			int from = int.Parse(attr(map, "locationsfrom"));
			int to = int.Parse(attr(map, "locationsto"));
			foreach (XmlNode item in children(root["items"], "prod"))
			{
				if (item["recipes"] == null || attr(item, "openAt") == string.Empty)
					continue;
				int openAt = int.Parse(attr(item, "openAt"));
				if (openAt >= from && openAt <= to)
					result.Add(int.Parse(attr(item, "id")));
			}
			return result;
		}

		/// <summary>
		/// A cook book task by id: its type (a CookBookTaskType name) and the keys or level it needs.
		/// </summary>
		public CookBookTaskData getTaskData(int id)
		{
			XmlNode task = childBy(root["cookbook"]["tasks"], "id", id.ToString());
			return new CookBookTaskData
			{
				Id = id,
				Type = (CookBookTaskType)Enum.Parse(typeof(CookBookTaskType), attr(task, "type")),
				NeedKeys = number(attr(task, "keys")),
				NeedLevelId = number(attr(task, "level"))
			};
		}

		/// <summary>
		/// A cook book reward by id: its type (a CookBookRewardType name), count and kitchen picture.
		/// </summary>
		public CookBookRewardData getRewardData(int id)
		{
			XmlNode reward = childBy(root["cookbook"]["rewards"], "id", id.ToString());
			return new CookBookRewardData
			{
				Id = id,
				Type = (CookBookRewardType)Enum.Parse(typeof(CookBookRewardType), attr(reward, "type")),
				Count = number(attr(reward, "count")),
				KitchenSprite = attr(reward, "pic")
			};
		}

		/// <summary>
		/// One sub-chest (a set of rewards with its price) of a chest, or null.
		/// </summary>
		public XmlNode getSubChest(int chestId, int subId)
		{
			return childBy(childBy(root["chests"], "id", chestId.ToString()), "id", subId.ToString());
		}

		private static int number(string value)
		{
			return value == string.Empty ? 0 : int.Parse(value);
		}

		private static List<XmlNode> copies(List<XmlNode> nodes, bool clone)
		{
			return clone ? nodes.ConvertAll(x => x.Clone()) : nodes;
		}
	}
}
