/*
 * Grants the reward of a chief's help entry. giveBonus first marks the entry as received through
 * updateChiefshelp and pays nothing unless that call returns true. It then credits the money,
 * gold, keys and energy given as attributes on the matching node under gameXML's chiefshelp. Next
 * it walks each reward child, crediting currencies directly and collecting other ids as items.
 * Items are added through SItem, and progress is saved at the end.
 */
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using utils;

namespace Server
{
	public class SChiefsHelpLocation
	{
		public const string REWARD_TYPE_MONEY = "money";
        public const string REWARD_TYPE_GOLD = "gold";
        public const string REWARD_TYPE_ENERGY = "energy";
        public const string REWARD_TYPE_KEYS = "keys";
		
		public SChiefsHelpLocation ()
		{
		}
		
		public void giveBonus (int id)
		{
			LitJson.JsonData chiefHelpObject = LocalServer.instance.progress.getChiefHelp ();
			int lastLevel = LocalServer.instance.progress.getLastLevel ();

			// change status to "received" 
			bool resultUpdate = LocalServer.instance.progress.updateChiefshelp (id, SBaseProgress.CHIEFSHELP_STATUS_RECEIVED);

			// if change status - success
			if (resultUpdate)
			{
				// The payout depends on the status update above; when updateChiefshelp returns
				// false, nothing below runs.
				XmlNode chiefHepNode = LocalServer.instance.gameXML["chiefshelp"].findChild (x => x.attrAsInt ("id") == id);
				List<XmlNode> bonusRewards = chiefHepNode.getChildrenOfType ("reward");
				Dictionary <string, int> items = new Dictionary <string, int>();
				
				// Attribute rewards are paid whenever getChildrenOfType returned a list, even an
				// empty one.
				if (bonusRewards != null)
				{
                    // Attribute counts and reward children add up: money=50 on the node plus a
                    // money reward of 20 credits 70.
                    int moneyCount = chiefHepNode.attrAsInt(REWARD_TYPE_MONEY);
                    int goldCount = chiefHepNode.attrAsInt(REWARD_TYPE_GOLD);
                    int keyCount = chiefHepNode.attrAsInt(REWARD_TYPE_KEYS);
                    int energyCount = chiefHepNode.attrAsInt(REWARD_TYPE_ENERGY);

                    if (moneyCount > 0)
                    {
                        LocalServer.instance.user.addMoney(moneyCount);
                    }
                    if (goldCount > 0)
                    {
                        LocalServer.instance.user.addGold(goldCount);
                    }
                    if (keyCount > 0)
                    {
                        LocalServer.instance.user.addKeys(keyCount);
                    }
                    if (energyCount > 0)
                    {
                        LocalServer.instance.user.addEnergy(energyCount);
                    }

                    // add rewards from position of "rewards" node
                    if (bonusRewards.Count > 0)
                    {
                        foreach (var rewardNode in bonusRewards)
                        {
                            // A repeated item id overwrites its earlier count in items, so only
                            // the last count for that id is added.
                            int rewardCount = rewardNode.attrAsInt("count");
                            string rewardId = rewardNode.attrAsString("id");

                            switch(rewardId)
                            {
                                case "money":
                                	LocalServer.instance.user.addMoney(rewardCount);
                                break;
                                case "gold":
                                	LocalServer.instance.user.addGold(rewardCount);
                                break;
                                case "keys":
                                	LocalServer.instance.user.addKeys(rewardCount);
                                break;
                                case "energy":
                                	LocalServer.instance.user.addEnergy(rewardCount);
                                break;
                                default:
                                    // Ids other than the four currencies are treated as items and
                                    // added with the explicit count from the reward node.
                                    items [rewardId] = rewardCount;
                                break;
                            }
                        }
                        // update server side
                        if (items.Keys.Count > 0)
                        {
                            SItem si = new SItem();
                            foreach (KeyValuePair <string, int> kvp in items)
                            {
                                si.addItem(kvp.Key, kvp.Value);
                            }
                            si.save();
                        }
                        // progress.save runs only when at least one reward child exists.
                        LocalServer.instance.progress.save();
                    }
				}
			}
		}
	}
}
