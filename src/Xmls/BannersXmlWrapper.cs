using System.Collections.Generic;
using System.Xml;
using Engine;

namespace Xmls
{
	/// <summary>
	/// The banners of other apps shown in the settings (xml/banners).
	/// </summary>
	public class BannersXmlWrapper : XmlWrapper
	{
		public BannersXmlWrapper(IResourceManager resourceManager) : base(resourceManager, "xml/banners")
		{
		}

		public List<XmlNode> getBanners()
		{
			return children(root, "banner");
		}
	}
}
