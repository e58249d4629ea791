using System.Collections.Generic;
using System.Xml;
using Engine;

namespace Xmls
{
	/// <summary>
	/// The languages the player can choose (xml/langs); "type" is the locale, e.g. en_US.
	/// </summary>
	public class LangsXmlWrapper : XmlWrapper
	{
		public LangsXmlWrapper(IResourceManager resourceManager) : base(resourceManager, "xml/langs")
		{
		}

		public List<XmlNode> getLangs()
		{
			return children(root, "lang");
		}
	}
}
