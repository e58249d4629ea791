/*
 * Shared storage for the item helpers. Values are cached in LocalServer.instance.properties and,
 * on first read, filled from LocalServer's items or from the progress object. Writes go both to
 * the cache and to LocalDataManager.asyncDataUpdate. Open items use a cache key with the p_ prefix
 * and the p section.
 */
using LitJson;
using System.Collections.Generic;
using utils;

namespace Server
{
	public class SItemBase : ISItem
	{
		protected Dictionary <string, object> pairs;
		protected static string KEY_ITEMS = "i";
		protected static string KEY_ASKED_ITEMS = "a";
		protected static string KEY_REQUESTED_ITEMS = "b";
		protected static string KEY_HELPS_CNT = "c";
		protected static string KEY_SENT_HELPS_CNT = "d";
		protected static string KEY_OPEN_ITEMS = "e";

		public SItemBase ()
		{
		}

		public LitJson.JsonData getItemsBase ()
		{
			object itemsObj;
			if (!LocalServer.instance.properties.TryGetValue(KEY_ITEMS, out itemsObj))
			{
				// The first read caches LocalServer.instance.items, and later reads return that
				// same cached entry.
				LocalServer.instance.properties[KEY_ITEMS] = LocalServer.instance.items;
			}
			return (LitJson.JsonData) LocalServer.instance.properties[KEY_ITEMS];
		}

		public void setOpenItems (object items)
		{
			LocalServer.instance.properties ["p_" + KEY_OPEN_ITEMS] = items;
			pairs = new Dictionary<string, object>();
            pairs.Add(KEY_OPEN_ITEMS, items);
			LocalDataManager.asyncDataUpdate("p", KEY_OPEN_ITEMS, pairs);
		}

		public object getOpenItems ()
		{
			object itemsObj;
			if (!LocalServer.instance.properties.TryGetValue("p_" + KEY_OPEN_ITEMS, out itemsObj))
			{
				// When progress has no open-items entry, null is cached and returned.
				LocalServer.instance.properties ["p_" + KEY_OPEN_ITEMS] = LocalServer.instance.progress.progressObject.hasOwnProperty(KEY_OPEN_ITEMS) ? LocalServer.instance.progress.progressObject [KEY_OPEN_ITEMS] : null;
			}
			return LocalServer.instance.properties ["p_" + KEY_OPEN_ITEMS];
		}
		
		 
        virtual public void useItems(string idsList)
		{
			
		}
	}
}
