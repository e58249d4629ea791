/*
 * Works out and pays the daily login reward. The reward table is the daily node under gameXML
 * whose id getDailyLocationId picks from the player's last level. The day within that table comes
 * from the stored login response when the player is logged in, and from the local streak counter
 * otherwise. getDailyCounter advances, wraps or resets that streak by whole days since the last
 * receipt. checkBonus resets the counter and the receive flag around install day and clears the
 * flag when a new day starts.
 */
using System.Xml;
using System.Collections.Generic;
using app;
using utils;

namespace Server
{
	public class SDailyLocation
    {
		public SDailyLocation ()
		{
		}

		public void giveBonus ()
		{
			int day = 0;
			if (Game.instance.isLoggedIn)
			{
				// fb
				string AI_KEY = LocalDataManager.getPrefsData("AI_KEY");
                // The logged-in day is read from a JSON string stored in prefs under AI_KEY, at
                // response.da.d; this path changes no local counter.
                LitJson.JsonData activePlayerLitJson = externalLib.Json.ToObject(AI_KEY)["response"];
                day = (int)activePlayerLitJson["da"]["d"];
			}
			else
			{
				day = getOfflineDay ();
			}

			List <XmlNode> daysNode = LocalServer.instance.gameXML["daily"].findChild(x => x.attrAsInt("id") == getDailyLocationId()).getChildrenOfType("day");
			XmlNode dayNode = daysNode.Find(x => x.attrAsInt("id") == day);
			
			string item = string.Empty;
			int count = 0;
			
			// fb
			if (Game.instance.isLoggedIn)
			{
				// Logged-in and offline players read different attribute pairs from the same day
				// node.
				item = dayNode.attrAsString("item");
				count = dayNode.attrAsInt("count");
			}
			
			else
			{
				item = dayNode.attrAsString("item_offline");
				count = dayNode.attrAsInt("count_offline");
			}
			
			if (item == "gold")
			{
				LocalServer.instance.user.addGold(count);
			}
			else
			if (item == "money")
			{
				LocalServer.instance.user.addMoney(count);
			}
			else if(item == "30900")
			{
				// The ids compared here equal SItem.ITEM_KEYS and SItem.ITEM_ENERGY, so they
				// credit keys and energy instead of adding an item.
				LocalServer.instance.user.addKeys(count);
			}
			else if(item == "30999")
			{
				LocalServer.instance.user.addEnergy(count);
			}
			else
			{
				SItem siProgress = new SItem ();
				siProgress.addItem (item, count);
				siProgress.save ();							
			}
			
			// Only the offline path stores the new counter, sets the receive flag and stamps the
			// time; getDailyCounter reads that time on the next call.
			if (!Game.instance.isLoggedIn)
			{
				LocalServer.instance.user.setDailyCounter (getDailyCounter ());
				LocalServer.instance.user.setDailyReceive (1);
				LocalServer.instance.user.setDailyReceiveDate (LocalServer.instance.unixTime);
			}
		}
		
		/// <summary>
		/// The day the offline bonus pays: one less than the next counter, but never below 1.
		/// </summary>
		public int getOfflineDay ()
		{
			// With a next counter of 4 this pays day 3; with 1 or less it pays day 1.
			return getDailyCounter () <= 1 ? 1 : getDailyCounter () - 1;
		}

		public int getDailyLocationId ()
		{
			int lastPassLevel = LocalServer.instance.progress.getLastLevel ();
			XmlNode currentLocationNode = LocalServer.instance.gameXML["locations"].findChild(x => x.attrAsInt("id") == lastPassLevel);
			XmlNode daliesNode = LocalServer.instance.gameXML["daily"];
			List <XmlNode> groupsNode = daliesNode.getChildrenOfType("group");
			
			// When the last level has no locations entry, the highest id among all children of the
			// daily node is used.
			if (currentLocationNode == null) 
            {
				int maxId = -1;
				daliesNode.foreachChild(delegate(XmlNode x) {
                                             int id = x.attrAsInt ("id");
                                             if (id > maxId)
                                             {
                                                 maxId = id;
                                             }
                                         }, null);
                return maxId;
			}
			foreach (var node in groupsNode)
			{
				// Groups are checked in document order with inclusive bounds, so a group from 1 to
				// 10 matches level 10.
				if (lastPassLevel >= node.attrAsInt ("levelStart") && lastPassLevel <= node.attrAsInt ("levelEnd"))
				{
					return node.attrAsInt ("id");
				}
			}
			// Returns -1 when no group covers the level.
			return -1;
		}
		
		public int getDailyCounter ()
		{
			List <XmlNode> daysNode = LocalServer.instance.gameXML["daily"].findChild(x => x.attrAsInt("id") == getDailyLocationId()).getChildrenOfType("day");
			int daysCountTotal = 0;
			// An empty day list falls back to a cycle of 5 days.
			if (daysNode.Count != 0)
			{
				daysCountTotal = daysNode.Count;	
			}
			else
			{
				daysCountTotal = 5;
			}
			int lastDailyReceiveDate = getLastDailyReceiveDate (); // user property
			int lastDailyCounter = LocalServer.instance.user.getDailyCounter (); // user property
			// Counts whole days since the last receipt, truncated, so a gap of 47 hours counts as
			// 1.
			int daysLeftFromPreveousReceive = (LocalServer.instance.unixTime - lastDailyReceiveDate) / 3600 / 24;

			// A one-day gap, or the same day while the counter is 1, advances the streak; with 7
			// days, counter 7 becomes 8 and wraps to 1. The same day with any other counter keeps
			// it unchanged.
			if (daysLeftFromPreveousReceive == 1 || (daysLeftFromPreveousReceive == 0 && lastDailyCounter == 1))
			{
				lastDailyCounter++;
				if (lastDailyCounter >= daysCountTotal + 1)
				{
					lastDailyCounter = 1;
				}
			}
			// пропустил 2 дня - сброс
			else if (daysLeftFromPreveousReceive > 1)
			{
				lastDailyCounter = 1;
			}

			return lastDailyCounter;
		}
		
		public int getLastDailyReceiveDate ()
		{
			int lastDailyReceiveDate = LocalServer.instance.user.getDailyReceiveDate ();
			int currDate = 0;
			// A zero date counts as never received: the current time is stored, so the gap starts
			// at zero.
			if (lastDailyReceiveDate != 0)
			{
				currDate = lastDailyReceiveDate;	
			}	
			else
			{
				currDate = LocalServer.instance.unixTime;
				LocalServer.instance.user.setDailyReceiveDate (currDate);
			}
			return currDate;
		}
		
		public void checkBonus ()
		{
			// Without a stored install time the install stamp equals now, so the player counts as
			// installed today.
			int installDayStamp = LocalServer.instance.unixTime;
			int currTimeStamp = LocalServer.instance.unixTime;
			int lastDailyReceiveDate = getLastDailyReceiveDate ();
			
			if (PlayerPrefsModifyHelper.HasKey(AppConstants.INSTALL_TIME))
			{
				installDayStamp = PlayerPrefsModifyHelper.GetInt(AppConstants.INSTALL_TIME, 0);
			}
			
			int daysLeftFromInstall = (currTimeStamp - installDayStamp) / 3600 / 24;

			// On the first day, a player who has not received the bonus and whose last level is at
			// least 4 gets counter 1 and a cleared flag; a player who has received it only gets
			// counter 1.
			if (daysLeftFromInstall < 1)
			{
				if (LocalServer.instance.user.getDailyReceive () != 1)
				{
					int lastPassLevel = LocalServer.instance.progress.getLastLevel ();
					if (lastPassLevel >= 4)
					{
						LocalServer.instance.user.setDailyCounter (1);
						LocalServer.instance.user.setDailyReceive (0);
					}
				}
				else
				{
					LocalServer.instance.user.setDailyCounter (1);
				}
			}

			// Any whole day since the last receipt clears the receive flag.
			int daysLeftFromPreveousReceive = (currTimeStamp - lastDailyReceiveDate) / 3600 / 24;
            if (daysLeftFromPreveousReceive != 0)
            {
                LocalServer.instance.user.setDailyReceive(0);
            }
		}
	}
}
