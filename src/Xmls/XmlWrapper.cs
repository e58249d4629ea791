using System.Collections.Generic;
using System.Xml;
using Engine;

namespace Xmls
{
	/// <summary>
	/// Common part of the data wrappers: one XML file read through the resource manager (the
	/// updated copy when the data updater brought one, else the integrated file).
	/// </summary>
	public abstract class XmlWrapper
	{
		private readonly IResourceManager _resourceManager;
		private readonly string _path;

		/// <summary>
		/// The root element of the file; null until load() has run.
		/// </summary>
		protected XmlElement root;

		protected XmlWrapper(IResourceManager resourceManager, string path)
		{
			_resourceManager = resourceManager;
			_path = path;
		}

		/// <summary>
		/// Reads the file again, so a second call picks up newly updated data. Throws when the file
		/// is missing or malformed, which Game.updateData catches to restore the data and retry.
		/// </summary>
		public virtual void load()
		{
			root = Utils.loadXmlWithoutComments(_resourceManager.loadText(_path)).DocumentElement;
		}

		/// <summary>
		/// Child elements of the node with the given name; all child elements when name is null.
		/// </summary>
		protected static List<XmlNode> children(XmlNode node, string name = null)
		{
			var result = new List<XmlNode>();
			if (node == null)
				return result;
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child is XmlElement && (name == null || child.Name == name))
					result.Add(child);
			}
			return result;
		}

		/// <summary>
		/// The first child element of the node whose attribute has the given value, or null.
		/// </summary>
		protected static XmlNode childBy(XmlNode node, string attribute, string value)
		{
			return children(node).Find(x => x.Attributes[attribute] != null && x.Attributes[attribute].Value == value);
		}

		protected static string attr(XmlNode node, string attribute)
		{
			return node != null && node.Attributes[attribute] != null ? node.Attributes[attribute].Value : string.Empty;
		}
	}
}
