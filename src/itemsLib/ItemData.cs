/*
 * Collects an item's display data: id, gold and money prices, picture, and localized name and
 * description. The values come either from a model item's XML or from a bare XML node. The
 * description uses the item-specific localization key when present and a shared fallback key
 * otherwise.
 */
using System.Xml;
using Engine.Localization;
using Models;
using utils;

namespace itemsLib
{
	public class ItemData
	{
		public MItem item;
		
		
		public int id;
		public int gold;
		public int money;
		public string icon;
		public string pic;
		public string name;
		public string about;
		
		public int count
		{
			// A stored count of 0 reads as 1, so an item whose count was never set or read as zero
			// counts as one.
			get => _count != 0 ? _count : 1;
			set => _count = value;
		}
		
		public string friendsRequestType;
		
		private int _count;
		
		public ItemData(MItem itemM, ILocalization localization)
		{
			item = itemM;
			
			id = itemM.code;
			gold = XmlDataAdapter.attrAsInt(itemM.xml, "gold");
			money = XmlDataAdapter.attrAsInt(itemM.xml, "money");
			// icon and pic both come from the "pic" attribute.
			icon = XmlDataAdapter.attrAsString(itemM.xml, "pic");
			pic = XmlDataAdapter.attrAsString(itemM.xml, "pic");
			name = localization["ITEMS_PROD_ID_" + itemM.code];
			
			string aboutKey = "ITEMS_ABOUT_ID_" + itemM.code;
			
			about = localization.containsString(aboutKey) ? localization[aboutKey] : localization["ABOUT_PRIMIUM_PRODUCT"];
		}
		
		public ItemData(XmlNode itemXML, ILocalization localization, string countAttributeName = "pack")
		{
			id = XmlDataAdapter.attrAsInt(itemXML, "id");
			gold = XmlDataAdapter.attrAsInt(itemXML, "gold");
			money = XmlDataAdapter.attrAsInt(itemXML, "money");
			icon = XmlDataAdapter.attrAsString(itemXML, "pic");
			pic = XmlDataAdapter.attrAsString(itemXML, "pic");
			name = localization["ITEMS_PROD_ID_" + id];
			
			string aboutKey = "ITEMS_ABOUT_ID_" + id;
			
			about = localization.containsString(aboutKey) ? localization[aboutKey] : 
			                                         localization["ABOUT_PRIMIUM_PRODUCT"];
			
			// If the attribute named countAttributeName reads as nonzero, its value is the count;
			// otherwise the "count" attribute is read. With the default name, pack="5" gives 5,
			// and a node with only count="3" gives 3.
			_count = XmlDataAdapter.attrAsInt(itemXML, XmlDataAdapter.attrAsInt(itemXML, countAttributeName) != 0 ? countAttributeName : "count");
		}
		
		/// <summary>
		/// Same as the first constructor, plus a count from the item XML and a friend-request type,
		/// which the other constructors leave null.
		/// </summary>
		public ItemData(string friendsRequestType, MItem itemM, ILocalization localization)
		{
			item = itemM;
			
			id = itemM.code;
			gold = XmlDataAdapter.attrAsInt(itemM.xml, "gold");
			money = XmlDataAdapter.attrAsInt(itemM.xml, "money");
			icon = XmlDataAdapter.attrAsString(itemM.xml, "pic");
			pic = XmlDataAdapter.attrAsString(itemM.xml, "pic");
			name = localization["ITEMS_PROD_ID_" + itemM.code];
			
			string aboutKey = "ITEMS_ABOUT_ID_" + itemM.code;
			
			about = localization.containsString(aboutKey) ? localization[aboutKey] : localization["ABOUT_PRIMIUM_PRODUCT"];
			count = XmlDataAdapter.attrAsInt(itemM.xml, "count");
			this.friendsRequestType = friendsRequestType;
		}
	}
}
