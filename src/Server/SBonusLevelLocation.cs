/*
 * Applies the user-side effects of entering and finishing a bonus level. Costs come from the
 * level's node under gameXML's bonusLevels, and the per-level record is kept by
 * SBonusLevelProgress. start opens the record if allowed, charges one entry price and consumes the
 * chosen items. complete credits gold, updates the record and stars, grants keys and bonus items,
 * updates tasks, and then saves progress and tasks. giveStars keeps the star count from the last
 * complete so the controller can read it afterwards.
 */
using System.Xml;
using utils;

namespace Server
{
    public class SBonusLevelLocation
    {
		private int giveStars;

		public SBonusLevelLocation ()
		{
		}
		
		public void start (int levelId, string itemsList)
		{
			// update user
			XmlNode bonusLevels = LocalServer.instance.gameXML["bonusLevels"];
			int moneyCount = bonusLevels.findChild(x => x.attrAsInt("id") == levelId).attrAsInt("money");
			int keyCount = bonusLevels.findChild(x => x.attrAsInt("id") == levelId).attrAsInt("keys");
			int goldCount = bonusLevels.findChild(x => x.attrAsInt("id") == levelId).attrAsInt("gold");
			
			SBonusLevelProgress progressBonus = new SBonusLevelProgress ();
			progressBonus.progressObject = LocalServer.instance.progress.progressObject;
			progressBonus.checkAccessToLevel (levelId, true);
			
			
			// Only one currency is charged, checked in the order money, keys, gold: a level with
			// money=10 and keys=2 costs 10 money and no keys.
			if (moneyCount > 0)
			{
				LocalServer.instance.user.decMoney(moneyCount);
			}
			
			else if (keyCount > 0)
			{
				LocalServer.instance.user.decKeys (keyCount);
			}
			
			else if (goldCount > 0)
			{
				LocalServer.instance.user.decGold (goldCount);
			}
				
			
			SItem item = new SItem ();
			item.useItems (itemsList);
			item.save();
		}
		
		public int getGivenStars ()
		{
			return giveStars;
		}
		
		public void setGivenStars (int star)
		{
			giveStars = star;
		}
		
		public void complete (int levelId, int gold, LitJson.JsonData tasksList, bool statusPassedLevel)
		{
			LocalServer.instance.user.addGold(gold);
						
			SBonusLevelProgress progressBonus = new SBonusLevelProgress ();
			progressBonus.progressObject = LocalServer.instance.progress.progressObject;
			progressBonus.checkAccessToLevel (levelId, false);
			
			XmlNode bonusNode = progressBonus.update (levelId, gold, statusPassedLevel);
			setGivenStars (progressBonus.getPassLevelStars ());
			// Keys granted equal the stars gained over the previous record, as set by update; a
			// fresh SBonusLevelProgress leaves this at 0 when there is no gain.
			LocalServer.instance.user.addKeys(progressBonus.getPassLevelKeys ());
			STask task = new STask ();
			task.updateTasks (tasksList);
			
			// update returns null when the level has no record; otherwise it returns the bonus
			// child for the star count, which may itself be null.
			if (bonusNode != null)
			{
				LocalServer.instance.user.addBonus (bonusNode);
				
				if (bonusNode.ChildNodes.Count > 0) {
					SItem item = new SItem();
					foreach (XmlNode b in bonusNode.ChildNodes) {
						item.addItem(b.attrAsString("id"), b.attrAsInt("count"));
					}
					item.save();
				}
			}
			progressBonus.save();
			task.save();
		}
    }
}
