/*
 * Pays out the reward of a chest stored in the player's progress. giveBonus acts only when the
 * stored chest list is non-empty and an entry for the id is found. If that entry's s field is 1,
 * it reads the first reward of the first sub node under gameXML's chests. It credits money, gold,
 * keys, no-limit energy time or energy directly, and collects any other id as an item. Afterwards
 * it calls updateChest with 2 for the chest and saves progress when that call returns true.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using LitJson;
using utils;

namespace Server
{
	public class SChestLocation
	{
		public const string PAYMENT_TYPE 	= "chest";
        public const string REWARD_TYPE_MONEY = "money";
        public const string REWARD_TYPE_GOLD = "gold";
        public const string REWARD_TYPE_ENERGY = "energy";
        public const string REWARD_TYPE_KEYS = "keys";
		public const string FIELD_ACTIVE_TIME = "active_time";
		public const string ENERGY_MAX = "max";
		public const string ENERGY_NOLIMIT = "energy_no_limit";
		
		public SChestLocation ()
		{
		}
		
		public void giveBonus (int id)
		{
			int tmpId = id;
			object chestObject = LocalServer.instance.progress.getChest ();
			LitJson.JsonData chestList = new LitJson.JsonData ();
			chestList.SetJsonType (LitJson.JsonType.Array);
			
			if (chestObject != null)
            {
				// The stored chest object is round-tripped through JSON so it can be read as
				// JsonData; when it is null the empty array above stays and nothing happens.
				chestList = externalLib.Json.ToObject(externalLib.Json.ToJson(chestObject, false, false));
            }
			
			// if list not empty
			if (chestList.Count > 0)
			{
				Dictionary <string, int> items = new Dictionary <string, int>();
				LitJson.JsonData info = new LitJson.JsonData();
				info = LocalServer.instance.progress.getChestDataFromList(id);
				
				if (info != null)
				{
					int value = (int)info["s"];
					// Only an entry whose s field equals 1 pays; any other value skips the reward
					// but still reaches updateChest below.
					if (value == 1) {
						XmlNode chestNode = LocalServer.instance.gameXML["chests"].findChild (x => x.attrAsInt("id") == id);
						XmlNode bonusType = chestNode.getChildrenOfType ("sub")[0];
						
						if (bonusType != null)
                        {
                            // A reward count of -1 skips the payout entirely.
                            int rewardChestCount = bonusType.getChildrenOfType("reward")[0].attrAsInt("count", true);
                            string rewardChestId = bonusType.getChildrenOfType("reward")[0].attrAsString("id");
							
                            if(rewardChestCount != -1)
                            {
                                items = new Dictionary<string, int>();
                                switch(rewardChestId)
                                {
                                    case "money":
                                        LocalServer.instance.user.addMoney(rewardChestCount);
                                    break;
                                    case "gold":
                                       LocalServer.instance.user.addGold(rewardChestCount);
                                    break;
                                    case "keys":
                                       LocalServer.instance.user.addKeys(rewardChestCount);
                                    break;
                                    
									// ENERGY_NOLIMIT rewards go to addInfinityEnegryTime rather
									// than to energy points.
									case ENERGY_NOLIMIT:
                                       LocalServer.instance.user.addInfinityEnegryTime(rewardChestCount);
                                    break;
									
									// The energy item id and the word energy both credit energy
									// points directly rather than adding an item.
									case SItem.ITEM_ENERGY:
									case REWARD_TYPE_ENERGY:
                                       LocalServer.instance.user.addEnergy(rewardChestCount);
                                    break;
									
                                    // Any other reward id is collected with its configured count
                                    // and later passed to SItem.addItem, so the count is explicit
                                    // rather than derived from the item node.
                                    default:
                                        items[rewardChestId] = rewardChestCount;
                                    break;
                                }
                            }
						}
		
					}
					// update server side
					if (items.Keys.Count > 0) {
						SItem si = new SItem ();
						foreach (KeyValuePair<string, int> kvp in items) {
							si.addItem (kvp.Key, kvp.Value);
						}
						si.save ();
					}
					
					// This runs whenever the entry was found, whether or not a reward was paid;
					// progress is saved only if updateChest returns true.
					bool resultUpdate = LocalServer.instance.progress.updateChest (tmpId, 2);
					if (resultUpdate)
					{
						LocalServer.instance.progress.save ();
					}
				}
			}
		}
	}
}
