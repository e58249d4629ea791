/*
 * Adds, consumes and lists the player's items, stored as a JsonData map from item id string to an
 * object whose c field holds the count. Every change reads the map with getItems, which drops
 * deprecated ids, edits it, and writes it back with setItems. setItems updates LocalServer
 * properties, queues an async data update and logs the resource. useItems and useItem take one
 * from each id, remove ids that reach zero, and skip some boost ids while the last level is in the
 * tutorial range. addItem derives the count from the item's XML node unless one is given.
 */
using System;
using System.Linq;
using System.Xml;
using LitJson;
using System.Collections.Generic;
using utils;

namespace Server
{
	public class SItem : SItemBase
	{
		
        // Boosts
		public const int BOOST_204 	= 30204;
        public const int BOOST_202 	= 30202;
        public const int BOOST_200 = 30200;

		// tutorial boosts
		protected static int BOOST_1 = 1;
		protected static int BOOST_4 = 4;
		protected static int BOOST_5 = 5;
		public const string ITEM_KEYS = "30900";
        public const string ITEM_ENERGY = "30999";
        public const string ITEM_UNLOCK_POSITION = "31000";
		public const string ITEM_PRODUCTS_REQUEST = "30998";

		public SItem ()
		{
		}
        public override void useItems(string idsList)
        {
			if (string.IsNullOrEmpty(idsList)) {
				return;
			}

			var idsArr = idsList.Split(',');
			
			if(idsArr.Length <= 0) {
				return;
			}
			// Duplicate ids are removed, so the list 5,5 uses only one of item 5.
			idsArr = idsArr.Distinct().ToArray();
			
			LitJson.JsonData items = getItems();
			foreach(var itemStr in idsArr) {
				changeItemCnt(items, itemStr);
			}

			setItems(items);
        }
		
		public void setItems (LitJson.JsonData items)
		{
			LocalServer.instance.properties[KEY_ITEMS] = items;
            pairs = new Dictionary<string, object>();
            pairs.Add(KEY_ITEMS, items);
			LocalDataManager.asyncDataUpdate("", KEY_ITEMS, pairs);
			
			LocalDataManager.logResource(items, LocalDataManager.ResourseType.ITEMS, LocalDataManager.OperationType.SET);
		}

        private void changeItemCnt(LitJson.JsonData items, string itemId)
		{
			if (!canIchangeItemsCnt(itemId)) {
				return;
			}	
			if (!items.hasOwnProperty(itemId))
			{
				UnityEngine.Debug.LogWarningFormat("LocalServer :: useItems {0} can't find!", itemId);
				return;
			}
			
			LitJson.JsonData item = items[itemId];
			int cnt = (int) item["c"];
			items[itemId]["c"] = --cnt;
			
			// An item whose count falls to zero or below is removed from the map.
			if ((int)items[itemId]["c"] <= 0)
			{
				string[] unsetArr = { itemId };
				SUtils.unset(items, unsetArr);
			}
		}
		
		// Some items can not be used to open a specific position (tutorial).
		private bool canIchangeItemsCnt (string itemId)
		{
			int lastPassLevel = LocalServer.instance.progress.getLastLevel ();
			string[] forTutorial1 = { BOOST_1.ToString (), BOOST_4.ToString (), BOOST_5.ToString (), BOOST_202.ToString () };
			string[] forTutorial3 = { BOOST_204.ToString () };
			
			// Boosts 1, 4, 5 and 30202 are not consumed while the last level is 13 or lower; 30204
			// is not consumed only when the last level is exactly 7.
			if (forTutorial1.Contains(itemId) && lastPassLevel <= 13)
			{
				return false;
			}
			else if (forTutorial3.Contains (itemId) && lastPassLevel == 7)
			{
				return false;
			}
			return true;
		}
		
		public LitJson.JsonData getItems ()
		{
			string[] deprecateItems = getDeprecateItems ();
			LitJson.JsonData items = getItemsBase();
			// Deprecated ids are removed on every read, so they disappear from storage at the next
			// setItems.
			SUtils.unset (items, deprecateItems);
			LocalDataManager.logResource(items, LocalDataManager.ResourseType.ITEMS, LocalDataManager.OperationType.GET);
			return items;
		}
		
		// Returns a list of items to be removed from the user's account
		public string[] getDeprecateItems ()
		{
			string[] deprecateItems = { BOOST_200.ToString () };
			return deprecateItems;
		}

        public void addItem(string itemId, int count = -1)
        {
            // int.Parse throws on an id that is not numeric.
            int intItemId = int.Parse(itemId);

            // The regular item table is checked first, then the in-game one.
            XmlNode itemBase = LocalServer.instance.gameXML.getItem(intItemId) ?? LocalServer.instance.gameXML.getIngameItem(intItemId);

            // A node with an isTechnic attribute always gives a count of 1. Otherwise an explicit
            // count wins, then pack, then the count attribute, then 1; with no count passed and
            // pack=3 the count is 3.
            int isTechnic = -1;
            if (itemBase.hasOwnProperty("isTechnic"))
            {
                isTechnic = itemBase.attrAsInt("isTechnic", true);
            }
            
            int pack = -1;
            if (itemBase.hasOwnProperty("pack"))
            {
                pack = itemBase.attrAsInt("pack", true);
            }
            else if (itemBase.hasOwnProperty("count"))
            {
                pack = itemBase.attrAsInt("count", true);
            }
			
            // if technic_boosters then count always 1
            if (isTechnic != -1)
            {
                count = 1;
            }
            else if (count == -1) // if count isn't defined explicitly
            {
                // if no info in node boost then count = 1 else count = pack                
                count = pack != -1 ? pack : 1; 
            }

            // A missing entry, or one at zero, is set to count rather than added to.
            LitJson.JsonData items = getItems();
            // if we don't have such item or item.c == 0 then item.c = count
            if (!items.hasOwnProperty(itemId) || (items.hasOwnProperty(itemId) && (int)items[itemId]["c"] == 0))
            {
                if (items.hasOwnProperty(itemId))
                {
                    items[itemId]["c"] = count;
                }
                else
                {
                    items[itemId] = new JsonData();
                    items[itemId]["c"] = count;
                }
            }
            else if (itemBase.hasOwnProperty("isTechnic") == false)   // else item.c = item.c + count
            {
                // Only items without isTechnic stack here; an isTechnic item already held above
                // zero keeps its count.
                items[itemId]["c"] = (int)items[itemId]["c"] + count;
            }

			LocalDataManager.logResource(new Dictionary <string, int> {{ itemId, count }}, LocalDataManager.ResourseType.ITEMS, LocalDataManager.OperationType.ADD);
			
			setItems(items);
		}
		
		public void useItem (int itemId)
		{
			LitJson.JsonData items = getItems ();
			changeItemCnt (items, itemId.ToString ());
			LocalDataManager.logResource(itemId, LocalDataManager.ResourseType.ITEMS, LocalDataManager.OperationType.USE);
			setItems (items);
		}
		
		public void save ()
		{
			
		}
	}
}
