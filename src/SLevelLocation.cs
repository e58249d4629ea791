/*
 * Runs the level flow on the local server. start charges a level's energy and uses up the items
 * passed in; complete credits gold, stars, item rewards, bonus levels, map progress and chest
 * progress; blockPost spends keys on a post. All state goes through the shared
 * LocalServer.instance progress and user objects and the gameXML config, and each entry point
 * saves what it changed. complete stores the level id before anything else because setChestData,
 * reached through addReward, chooses the chest by that id. The stars and active-action data set
 * during complete stay on the instance, so a caller reads them afterwards through getGivenStars
 * and getActiveActions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using externalLib;
using LitJson;
using utils;
using Server;
using UnityEngine;

public class SLevelLocation
{
	/// <summary>
	/// Level last passed to complete. setChestData looks for the chest whose level_start..level_end
	/// range contains it, so on an instance where complete never ran it works with 0.
	/// </summary>
	private int _levelId;
	/// <summary>
	/// Active-action data set during complete when an offer activates for the level, read back
	/// through getActiveActions.
	/// </summary>
	private JsonData activeActions;
	/// <summary>
	/// Star count from the last complete call, as returned by getPassLevelStars.
	/// </summary>
	private int giveStars;
	
	public SLevelLocation ()
	{
	}
	
	/// <summary>
	/// Initialization begin level
	/// </summary>
	/// <param name="levelId">Level identifier.</param>
	/// <param name="itemsList">Items list: "itemID1:count1, itemID2:count2,...nitemIDn:countn"</param>
	public void start (int levelId, string itemsList)
	{
		//A. if previous level was stopped we must give him pre-start items
		if (LocalServer.instance.progress.getStartedLevel() >= 0)
		{
			//re-put of unused pre-start items
			LocalServer.instance.user.addProductsForNewest(LocalServer.instance.progress.getStartedLevel());
		}
		//B. Check Barrier level
		LocalServer.instance.progress.checkLevelOnBlock(levelId);
		//C. Mark the level
		LocalServer.instance.progress.setStartedLevel(levelId);
		//D. Recalculate Energy and Energy Time
		LocalServer.instance.progress.save();

		// The energy cost comes from the locations entry whose id attribute equals levelId.
		XmlNode location = utils.XmlDataAdapter.findChild (
			                   LocalServer.instance.gameXML ["locations"], (node) => {
				return node.attrAsInt("id") == levelId;
			                   });
		int energy = location.attrAsInt ("energy");
		
		// Energy is refreshed before it is charged, and the unlimited-energy time is read after
		// that refresh.
		LocalServer.instance.user.updateEnergy ();
		int energyInfinityTime = LocalServer.instance.user.getInfinityEnegryTime();
		// Energy is charged only once the unlimited-energy time has passed. For example, with
		// infinity time 1000 and unixTime 1200 the cost is taken, but with unixTime 900 the level
		// costs nothing.
		if (energyInfinityTime < LocalServer.instance.unixTime) {
			LocalServer.instance.user.decEnergy(energy);
		}
		// выгружаем все пробросы
		SItem item = new SItem ();
		// useItems takes the comma-separated id:count list, and save persists the result.
		item.useItems (itemsList);
		item.save ();
	}

	/// <summary>
	/// Completes the level.
	/// </summary>
	/// <param name="levelId">Level identifier.</param>
	/// <param name="gold">Gold.</param>
	/// <param name="tasksList">Tasks list.</param>
	/// <param name="addItems">Items: "itemId1:count1, itemId2:count2,...,itemIdn:countn"</param>
	/// <param name="statusPassedLevel">If set to <c>true</c> status level is completed.</param>
	public void complete (int levelId, int gold, JsonData tasksList, string addItems, bool statusPassedLevel)
	{
		// Set first because addReward, at the end of this method, calls setChestData, which reads
		// _levelId to choose the chest.
		this._levelId = levelId;

		//A. Gold+
		LocalServer.instance.user.addGold (gold);
		
		//B. Check Barrier level
		LocalServer.instance.progress.checkLevelOnBlock(levelId);
		
		//C. Cheking and update map progress
		XmlNode location = LocalServer.instance.progress.updateMap (levelId, gold, statusPassedLevel);
		
		//D. Star given
		int totalOpenedTasks = LocalServer.instance.progress.getPassLevelStars ();
		// The star count is kept on the instance for the controller's reply. When it is zero or
		// less, the products for the last level are given back just below.
		setGivenStars (totalOpenedTasks);
		//E. The level can be replayed
		if (totalOpenedTasks <= 0)
			LocalServer.instance.user.addProductsForNewest (LocalServer.instance.progress.getLastLevel ());
		
		//F. Mark the level as passed
		LocalServer.instance.progress.setStartedLevel (-1);
		
		//G. Tasks consideration
		STask sTask = new STask ();
		// Task changes are applied here but saved only at the very end, after progress has been
		// saved.
		sTask.updateTasks (tasksList);

		// Offers, item rewards, bonus levels, map opening and the map id update are all skipped
		// when updateMap returned no location node.
		if (location != null)
		{
			//H. Специальные предложения
			SOfferLocation sOfferLocation = new SOfferLocation ();
			
			// The user's current active-action data is copied to this instance only when
			// activateActionByLevel reports true.
			bool isActionActive = sOfferLocation.activateActionByLevel (levelId);

			if (isActionActive)
			{
				setActiveActions (LocalServer.instance.user.getActiveActionData ());
			}
			//NOTE AMAZING EXCEPTION
			if (levelId == 13)
			{
				// For level 13, action 1010 is added through a fresh SOfferLocation, and the
				// returned data replaces whatever activeActions held.
				sOfferLocation = new SOfferLocation ();
				activeActions = sOfferLocation.addActiveAction (1010);
				setActiveActions (activeActions);
			}
			//I. Level Completion Bonus
			LocalServer.instance.user.addBonus (location);
			// Each child of the location node is read as an item reward with id and count
			// attributes, and all of them are saved in one batch.
			if (location.ChildNodes.Count > 0)
			{
				SItem item = new SItem ();
				foreach (XmlNode userRes in location.ChildNodes)
				{
					item.addItem (userRes.attrAsString ("id"), userRes.attrAsInt ("count"));
				}
				item.save ();
			}
			
			//J. Checking an bonus level for activation
			List<XmlNode> bonusLevelNodes = LocalServer.instance.gameXML["bonusLevels"].getChildrenOfType("level");
			List<int> newBonusNodes = new List<int>();
			
			// Because of the break, only the first bonus level whose openingLevel equals levelId
			// is taken, so newBonusNodes holds zero or one id.
			foreach (var xmlNode in bonusLevelNodes)
			{
				if (xmlNode.attrAsInt("openingLevel") == levelId)
				{
					newBonusNodes.Add(xmlNode.attrAsInt("id"));
					break;
				}
			}
			
			if (newBonusNodes.Count > 0)
			{
				JsonData bonusmap = LocalServer.instance.progress.getBonusMap ();
				//JSON node seems like Array this being not empty or containing not empty or correct data
				if (bonusmap != null && bonusmap.IsArray && bonusmap.Count == 0)
				{
					// An empty array is turned into an object so the bonus-level keys below can be
					// set on it as properties.
					bonusmap.SetJsonType (JsonType.Object); 
				}

				//add all found bonus levels to bonusmap Json-object
				for (var i = 0; i < newBonusNodes.Count; i++)
				{
					int lId = newBonusNodes[i];
					XmlNode node = utils.XmlDataAdapter.findChild (LocalServer.instance.gameXML["bonusLevels"], (xmlitem) => {
						return xmlitem.attrAsInt ("id") == lId; });
					if (node != null)
					{
						int expiredTime = node.attrAsInt ("activedTime");
						// The expiry is stored as an absolute time. With unixTime 1000 and
						// activedTime 3600, the entry expires at 4600.
						int expiredTimeSnapshot = LocalServer.instance.unixTime + expiredTime;

						string key = SBonusLevelProgress.ID_KEY_PREFIX + node.attrAsInt("id");
						// An existing entry for this bonus level is left as it is, so replaying
						// the opening level keeps its records and expiry.
						if (!bonusmap.hasOwnProperty(key))
						{
							bonusmap [key] = new JsonData ();
							bonusmap [key] [SBonusLevelProgress.KEY_GOLD_RECORD] = 0;
							bonusmap [key] [SBonusLevelProgress.KEY_EXPIRED_TIME] = expiredTimeSnapshot;
							bonusmap [key] [SBonusLevelProgress.KEY_STAR_RECORD] = 0;
						}
					}
					else
					{
						Debug.LogWarningFormat("SLevelLocation :: complete >> WRONG BONUS LEVEL id = {0}", lId);
					}
				}
				
				// The map is written back even when no new key was added.
				LocalServer.instance.progress.setBonusMap (bonusmap);
			}
			
			//K. Open map levels
			int lastLevel = LocalServer.instance.progress.getLastLevel ();
			// Progress moves only when the completed level is at or beyond the frontier. With
			// lastLevel 5, completing 4 sets it to 5 and completing 5 sets it to 6, while
			// completing 3 leaves it at 5.
			if (lastLevel <= levelId + 1)
			{
				LocalServer.instance.progress.setLastLevel (levelId + 1);
				// The chiefshelp entry rewarded after this level is opened only inside this
				// advancing branch.
				XmlNode chiefshelpNode = utils.XmlDataAdapter.findChild (
					                         LocalServer.instance.gameXML ["chiefshelp"], (node) => {
						return node.attrAsInt ("reward_after_level") == levelId;
					                         });
				if (chiefshelpNode != null)
				{
					int chiefshelpId = chiefshelpNode.attrAsInt ("id");
					LocalServer.instance.progress.updateChiefshelp (
						    chiefshelpId, SBaseProgress.CHIEFSHELP_STATUS_OPEN);
				}
			}
			
			//L. Updating mapId
			int mapIdForCurrentLevelId = LocalServer.instance.progress.calculateMapId ();
			// The map id is written only when it differs from the stored one.
			if (LocalServer.instance.progress.getMapId () != mapIdForCurrentLevelId)
			{
				LocalServer.instance.progress.setMapId (mapIdForCurrentLevelId);
			}
			STaskLocation sTaskLocation = new STaskLocation ();
			sTaskLocation.checkForReward ();
		}
		
		// An empty reward string skips the reward step; the string is parsed as JSON in addReward.
		if (addItems.Length > 0)
		{
			addReward (addItems);
		}
		
		SViralQuestLocation sViralQuestLocation = new SViralQuestLocation ();
		// passLevel receives the last level as it stands after the map-opening step above.
		sViralQuestLocation.passLevel (levelId, LocalServer.instance.progress.getLastLevel ());
		//Здесь должен быть сейф местных данных
		LocalServer.instance.progress.save ();
		// Tasks are saved after progress, closing the changes started at sTask.updateTasks.
		sTask.save ();
	}
	
	/// <summary>
	/// Adds the reward.
	/// </summary>
	/// <param name="addItems">Add items.</param>
	public void addReward (string addItems)
	{
		if (string.IsNullOrEmpty(addItems)) return;
		// addItems must be a JSON object mapping item id strings to integer counts, such as
		// {"30999":5,"123":2}.
		JsonData itemlist = Json.ToObject (addItems);
		SItem item = null;
		ICollection keys = ((IDictionary)itemlist).Keys;
		// Two keys are handled directly: 30999 goes to addEnergy, and 30900 both updates the chest
		// for _levelId and adds that many keys. Every other key is collected into one SItem.
		foreach (string j in keys)
		{
			int c = (int)itemlist [j];
			if (j == "30999")
			{ //NOTE ENERGY
				LocalServer.instance.user.addEnergy (c);
			}
			else if (j == "30900")
			{ //add chests and keys
				this.setChestData (c);
				LocalServer.instance.user.addKeys (c);
			}
			else
			{
				// The SItem is created only on first need, so when only the two special keys
				// appear, no item save happens.
				if (item == null) item = new SItem ();
				item.addItem (j, c);
			}
		}
		
		if (item != null) item.save ();
	}
	
	/// <summary>
	/// Sets the chest data.
	/// </summary>
	/// <param name="count">Count.</param>
	public void setChestData (int count)
	{
		// A count of zero or less changes nothing.
		if (count > 0)
		{
			int chestId = -1;
			List<XmlNode> chestNodes = LocalServer.instance.gameXML ["chests"].getChildrenOfType ("chest");
			// The first chest whose level_start..level_end range includes _levelId wins. For
			// example, with ranges 1-10 and 11-20, level 12 picks the second.
			foreach (var chestNode in chestNodes)
			{
				if (chestNode.attrAsInt ("level_start") <= this._levelId
				    && this._levelId <= chestNode.attrAsInt ("level_end"))
				{
					chestId = chestNode.attrAsInt ("id");
					break;
				}
			}
			
			if (chestId != -1)
			{
				// Without saved data for this chest, a new one is created with the count. Saved
				// data whose s field is 2 is left unchanged.
				JsonData chestData = LocalServer.instance.progress.getChestDataFromList(chestId);
				if (chestData != null)
				{
					if ((int)chestData["s"] != 2)
					{
						object chest = LocalServer.instance.progress.getChest ();
						// The stored chest list is round-tripped through JSON to get JsonData,
						// then copied element by element into a new array.
						JsonData json_chest = externalLib.Json.ToObject (externalLib.Json.ToJson (chest));
						JsonData updatedChests = new JsonData ();
						updatedChests.SetJsonType (JsonType.Array);
						if (json_chest != null)
						{
							foreach (JsonData j in json_chest)
							{
								updatedChests.Add (j);
							}
						}
						// The matching list entry is the one whose i value equals the i of
						// chestData.
						int createdTimeSnapshot = int.Parse (chestData ["i"].ToString ());
						XmlNode chestXmlNode = utils.XmlDataAdapter.findChild (LocalServer.instance.gameXML ["chests"], (xmlitem) => { return xmlitem.attrAsInt ("id") == chestId; });
						int chestMaxValues = chestXmlNode.attrAsInt ("need_stars");
						for (int i = 0; i < updatedChests.Count; i++)
						{
							if (utils.JsonDataAdapter.hasOwnProperty (updatedChests [i], "i") && (int)updatedChests [i] ["i"] == createdTimeSnapshot)
							{
								// The new t is chestData's t plus count. For example, t 7, count 3
								// and need_stars 10 give t 10, which sets s to 1 if s was 0. Below
								// need_stars, s goes back to 0; at or above it with any other s, s
								// stays.
								updatedChests [i] ["t"] = (int)chestData ["t"] + count;
								if ((int)updatedChests [i] ["t"] >= chestMaxValues && (int)chestData ["s"] == 0)
								{
									updatedChests [i] ["s"] = 1;
								}
								else if ((int)updatedChests [i] ["t"] < chestMaxValues)
								{
									updatedChests [i] ["s"] = 0;
								}
								
								break;
							}
						}
						
						// The list is copied again into a fresh array before setChest, and
						// progress is saved.
						JsonData result = new JsonData ();
						result.SetJsonType (JsonType.Array);
						foreach (JsonData v in updatedChests)
						{
							result.Add (v);
						}
						
						LocalServer.instance.progress.setChest (result);
						LocalServer.instance.progress.save ();
					}
				}
				else 
				{
					LocalServer.instance.progress.createChest (chestId, count);
					LocalServer.instance.progress.save ();
				}
			}
		}
	}
	
	/// <summary>
	/// Blocks the post.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void blockPost (int id)
	{
		// The key price comes from the posts entry with this id. Keys are taken, the post is
		// marked, and progress is saved; the user is saved by SLevelController.buyBlockPostAction.
		XmlNode post = utils.XmlDataAdapter.findChild (
			               LocalServer.instance.gameXML ["posts"], (node) => { return node.attrAsInt ("id") == id; });
		int price = post.attrAsInt ("price");
		LocalServer.instance.user.decKeys (price);
		LocalServer.instance.progress.updateBlockPost (id);
		LocalServer.instance.progress.save ();
	}
	
	public void setActiveActions (JsonData a)
	{
		this.activeActions = a;
	}
	
	public JsonData getActiveActions ()
	{
		return this.activeActions;
	}
	
	public int getGivenStars ()
	{
		return this.giveStars;
	}
	
	public void setGivenStars (int a)
	{
		this.giveStars = a;
	}
}
