/*
 * Handles buying an item and marking an item as opened. buy reads the gold, money and count
 * attributes from the item's XML node and charges gold and money. It then tops up energy, takes an
 * unlock, adds keys or adds the item itself. open replaces the opened list with the new id.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using LitJson;
using utils;

namespace Server
{
	public class SItemLocation
	{
		public SItemLocation ()
		{
		}
		
		public void open (string id)
		{ 
			// все окрытые
			SItem iSi = new SItem ();
			object openItemsObj = iSi.getOpenItems();
			// The stored open items are round-tripped through JSON so they can be read as a list
			// of strings.
			LitJson.JsonData itemsList = externalLib.Json.ToObject(externalLib.Json.ToJson (openItemsObj, false, false));
			List <string> openItemsIds = new List <string>();
			if (itemsList != null && itemsList.Count > 0) 
			{
				foreach (string i in itemsList)
				{
					openItemsIds.Add (i);
				}
			}
			// A new id replaces the whole list, so only the latest opened id is kept; an id
			// already present changes nothing.
			if (!openItemsIds.Contains (id))
			{
				openItemsIds.Clear ();
				openItemsIds.Add (id);
				iSi.setOpenItems (externalLib.Json.ToObject(externalLib.Json.ToJson (openItemsIds, false, false)));
				iSi.save ();
			}
		}
		
		public void buy (string itemId, int use)
		{
			int iid = int.Parse(itemId);
			XmlNode itemNode = LocalServer.instance.gameXML.getItem(iid) ?? LocalServer.instance.gameXML.getIngameItem(iid);
			// An item with both gold and money attributes is charged both.
			int gold = -1;
			if (itemNode.hasOwnProperty("gold"))
			{
				gold = itemNode.attrAsInt("gold", true);
			}
			double money = -1;
			if (itemNode.hasOwnProperty("money"))
			{
				money = itemNode.attrAsDouble("money");
			}
			int countOwn = -1;
			if (itemNode.hasOwnProperty("count"))
			{
				countOwn = itemNode.attrAsInt("count", true);
			}			
			
			// buy
			if (gold != -1)
			{ 
				LocalServer.instance.user.decGold(gold);
			}
			
			if (money != -1)
			{
				switch (itemId)
				{
				case "30999":
					LocalServer.instance.user.updateEnergy ();
					int cE = LocalServer.instance.user.getEnergy ();
					int mE = LocalServer.instance.user.getMaxEnergy ();
					if (cE < mE)
					{
						int nE = mE - cE;
						// Energy is charged per missing point, as the energy window prices it: free
						// while no more than the item's count is missing or unlimited energy runs.
						// For example, 5 missing points at 1.5 money each round to 8.
						bool free = nE <= countOwn || LocalServer.instance.user.getInfinityEnegryTime () > LocalServer.instance.unixTime;
						int buyMoney = free ? 0 : SUtils.round ((float)nE * money);
						LocalServer.instance.user.decMoney (buyMoney);
						LocalServer.instance.user.setEnergy (mE);
					}
					// use is forced to 1 for these three ids, so they are never added as items.
					use = 1;
					break;
				case "31000":
					SUnlockLocation location = new SUnlockLocation();
					location.take(1);
					LocalServer.instance.user.decMoney((int) money);
					use = 1;
					break;
				case "30900":
					// Buying keys adds the node's count attribute as keys and charges no money.
					LocalServer.instance.user.addKeys (countOwn);
					use = 1;
					break;
				default:
					LocalServer.instance.user.decMoney ((int) money);
					break;
				}
			}
			
			// Other items are added only when the caller passes 0 for use; addItem gets no count,
			// so it derives one from the node.
			if (use == 0)
			{
				SItem itemHelper = new SItem ();			
				itemHelper.addItem (itemId);
				itemHelper.save ();
			}
		}
	}
}
