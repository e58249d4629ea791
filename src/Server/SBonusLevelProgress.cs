/*
 * Keeps the per-level bonus record inside the bonus map from SBaseProgress, keyed by the prefix i
 * plus the level id, with gold record, star record and expiry time fields. checkAccessToLevel
 * creates a record the first time a level is unlocked by the player's last level. update computes
 * stars for a run, counts how many stars beat the stored record, raises the stored records and
 * returns the XML reward node for the star count. Callers set progressObject before use and read
 * getPassLevelKeys after update.
 */
using System;
using System.Linq;
using System.Xml;
using utils;

namespace Server
{
	public class SBonusLevelProgress : SBaseProgress
	{
		protected static int ALLOWED_TIME_DIFF_ON_START = 10;
		protected static int ALLOWED_TIME_DIFF_ON_COMPLETE = 3600;
		private int keysOnLevel;
		public static string ID_KEY_PREFIX = "i";
		public static string KEY_STAR_RECORD = "s";
		public static string KEY_GOLD_RECORD = "g";
		public static string KEY_EXPIRED_TIME = "t";
		
		public SBonusLevelProgress ()
		{
		}
		
		public void checkAccessToLevel (int levelId, bool v)
		{
			LitJson.JsonData bonusMap = getBonusMap ();
			// A map stored as an array is replaced by an empty object so keys can be set on it;
			// any array entries are dropped.
			if (bonusMap.IsArray)
            {
                bonusMap = new LitJson.JsonData();
                bonusMap.SetJsonType(LitJson.JsonType.Object);
            }
			string levelKey = ID_KEY_PREFIX + levelId.ToString ();
			if (!bonusMap.hasOwnProperty(levelKey))
			{
				int levelOpenFromBonusLevelId = LocalServer.instance.gameXML ["bonusLevels"].findChild (x => x.attrAsInt ("id") == levelId).attrAsInt ("openingLevel");
				// The record is created only when the level's openingLevel is strictly below the
				// last level; otherwise nothing is written.
				if (levelOpenFromBonusLevelId < getLastLevel ())
				{
					// Expiry is the current unix time plus the level's activedTime, for example
					// 1000 + 3600 = 4600.
					int expiredTime = LocalServer.instance.unixTime + LocalServer.instance.gameXML["bonusLevels"].findChild(x => x.attrAsInt ("id") == levelId).attrAsInt("activedTime");
					
					bonusMap[levelKey] = new LitJson.JsonData ();
					bonusMap[levelKey][KEY_GOLD_RECORD] = 0;
					bonusMap[levelKey][KEY_EXPIRED_TIME] = expiredTime;
					bonusMap[levelKey][KEY_STAR_RECORD] = 0;
					setBonusMap (bonusMap);
				}
			}		
		}
			
		public void setPassLevelKeys (int a)
		{
			keysOnLevel = a;
		}
		
		public int getPassLevelKeys ()
		{
			return keysOnLevel;
		}
		
		public System.Xml.XmlNode update (int levelId, int gold, bool statusPassedLevel)
		{	
			XmlNode bonusLevelNode = LocalServer.instance.gameXML["bonusLevels"].findChild(x => x.attrAsInt("id") == levelId);
			if (statusPassedLevel)
			{
				LocalServer.instance.progress.setPassLevelStars (LocalServer.instance.progress.calculateStartsCount (bonusLevelNode, gold));
			}
			else
			{
				LocalServer.instance.progress.setPassLevelStars(0);
			}
			
			LitJson.JsonData bonusMap = getBonusMap ();
			string levelKey = ID_KEY_PREFIX + levelId;
			if (bonusMap == null || !bonusMap.hasOwnProperty(levelKey))
			{
				return null;
			}
						
			int resultStarsCount = LocalServer.instance.progress.getPassLevelStars ();
			if (!bonusMap[levelKey].hasOwnProperty(KEY_STAR_RECORD))
			{
				bonusMap[levelKey][KEY_STAR_RECORD] = 0;
			}
			
			// A record of 1 and a run of 3 gives 2 keys; an equal or lower run leaves keysOnLevel
			// unchanged.
			if (resultStarsCount > (int)bonusMap[levelKey][KEY_STAR_RECORD])
			{
				int diff = resultStarsCount - (int)bonusMap[levelKey][KEY_STAR_RECORD];	
				setPassLevelKeys (diff);	
			}
			
			// Both records only grow, so a weaker run never lowers them.
			bonusMap[levelKey][KEY_GOLD_RECORD] = Math.Max((int)bonusMap[levelKey][KEY_GOLD_RECORD], gold);
			bonusMap[levelKey][KEY_STAR_RECORD] = Math.Max((int)bonusMap[levelKey][KEY_STAR_RECORD], resultStarsCount);
			setBonusMap (bonusMap);
			// The reward node is the child element named bonus plus the star count, for example
			// bonus3; it is null if the level node has no such child.
			XmlElement returnXmlElement = bonusLevelNode["bonus" + resultStarsCount];
			return returnXmlElement;
		}
	}
}
