/*
 * Carries the game's level-progress rules on top of SBaseProgress's cached storage. updateMap
 * records each level attempt as an entry with id "i", best gold "g" and stars "s", advances the
 * last level, and returns a bonus node when a level is newly passed. Chest entries ("i", "t", "s")
 * and chief-help entries ("i", "s") are lists edited as whole arrays and saved back through the
 * base setters. The star count from the latest updateMap call stays in _starsOnLevel for
 * getPassLevelStars.
 */
namespace Server {
	using LitJson;
	using System;
	using System.Xml;
	using utils;
	
	
	public class SProgress : SBaseProgress {
		
		/// <summary>
		/// -1 until updateMap or setPassLevelStars sets it.
		/// </summary>
		private int _starsOnLevel = -1;
		
		public SProgress() {
		}
		
		public override void checkLevelOnBlock(int levelId) {
			int nextBlock = (this.getBlockPost() + 1);
			int levelOnBlock = XmlDataAdapter.attrAsInt(XmlDataAdapter.findChild(LocalServer.instance.gameXML["posts"], delegate(XmlNode x) {
																											return (XmlDataAdapter.attrAsInt(x, "id") == nextBlock);
																										}), "level");
		}
		
		public override void setPassLevelStars(int stars) {
			this._starsOnLevel = stars;
		}
		
		public override int getPassLevelStars() {
			return this._starsOnLevel;
		}
		
		/// <summary>
		/// Returns the level id itself, not a position, when the map holds an entry for it, and -1
		/// otherwise. Callers that need the position have to search again.
		/// </summary>
		private int _getPassedLevelKey(int levelId) {
			object map = this.getMap();
			if ((map != null)) {
				System.Collections.Generic.List<JsonData> mapData = new System.Collections.Generic.List<JsonData>();
				// The stored map goes through a JSON text round trip before being walked.
				JsonData mapCopy = externalLib.Json.ToObject(externalLib.Json.ToJson(map));
				foreach (JsonData key in mapCopy) {
					mapData.Add(key);
				}
				for (int i = 0; (i < mapData.Count); i = (i + 1)) {
					if ((int.Parse(mapData[i]["i"].ToString()) == levelId)) {
						return levelId;
					}
				}
			}
			return -1;
		}
		
		/// <summary>
		/// levelId must match the "id" of a "locations" child. That node supplies the star
		/// thresholds and bonus. Returns a bonus node only when this call newly passes the level,
		/// and null otherwise.
		/// </summary>
		public override XmlNode updateMap(int levelId, int gold, bool statusLevelPass) {
			XmlNode levelData = XmlDataAdapter.findChild(LocalServer.instance.gameXML["locations"], delegate(XmlNode x) {
																								return (XmlDataAdapter.attrAsInt(x, "id") == levelId);
																							});
			LitJson.JsonData ourCollection = new LitJson.JsonData();
			ourCollection.SetJsonType(LitJson.JsonType.Array);
			// ourCollection starts with every stored entry, and changes are made to it before it
			// is saved as the new map.
			object map = this.getMap();
			JsonData oldMap = new JsonData();
			JsonData newMap = new JsonData();
			if ((map != null)) {
				oldMap = externalLib.Json.ToObject(externalLib.Json.ToJson(map));
				foreach (JsonData key in oldMap) {
					ourCollection.Add(key);
				}
			}
				// For a failed attempt, only an existing entry's best gold can rise. A level not
				// yet in the map gets no entry. Stars are reset to 0 and null is returned.
				if ((statusLevelPass == false))
				{
					int existLevel = this._getPassedLevelKey(XmlDataAdapter.attrAsInt(levelData, "id"));
					if ((existLevel != -1))
					{
						bool found = false;
						for (int i = 0; (i < ourCollection.Count); i = (i + 1))
						{
							JsonData level = ourCollection[i];
							if (((int)(level["i"]) == existLevel))
							{
								level["g"] = System.Math.Max(((int)(level["g"])), gold);
								found = true;
								break;
							}
						}
						if ((found == false))
						{
							newMap = new JsonData();
							newMap.SetJsonType(JsonType.Object);
							newMap["i"] = XmlDataAdapter.attrAsInt(levelData, "id");
							newMap["g"] = gold;
							newMap["s"] = 0;
							ourCollection.Add(newMap);
						}
					}
					this.setPassLevelStars(0);
					this.setMap((JsonMapper.ToObject(JsonMapper.ToJson(ourCollection))));
					return null;
				}
				// For a pass, the stars earned this time are stored before the existing-entry
				// check so both branches can use them.
				this.setPassLevelStars(this.calculateStartsCount(levelData, gold));
				int existKey = this._getPassedLevelKey(XmlDataAdapter.attrAsInt(levelData, "id"));
				if ((existKey != -1))
				{
					// existKey is turned from a level id into the position of its entry.
					for (int k = 0; (k < ourCollection.Count); k = (k + 1))
					{
						if (((int)(ourCollection[k]["i"]) == existKey))
						{
							existKey = k;
							break;
						}
					}
					// The previous best values are kept so the code can tell whether this pass
					// crossed a threshold for the first time.
					int oldStars = (int)ourCollection[existKey]["s"];
					int oldGold = (int)ourCollection[existKey]["g"];
					ourCollection[existKey]["g"] = System.Math.Max(((int)(ourCollection[existKey]["g"])), gold);
					ourCollection[existKey]["s"] = System.Math.Max(((int)(ourCollection[existKey]["s"])), this.getPassLevelStars());
					JsonData ourCollectionTemp = JsonMapper.ToObject(externalLib.Json.ToJson(ourCollection));
					this.setMap(ourCollectionTemp);
					// A bonus is due if the level had 0 stars and now has some, or if best gold
					// was below star1 and this gold reaches it. With star1=100, old gold 80 and
					// new gold 120, the second test holds.
					if ((((oldStars == 0) 
								&& (this.getPassLevelStars() > 0)) 
								|| ((oldGold < XmlDataAdapter.attrAsInt(levelData, "star1")) 
								&& (gold >= XmlDataAdapter.attrAsInt(levelData, "star1")))))
					{
						// The last level only advances when the replayed level is the current last
						// level.
						if ((levelId == this.getLastLevel()))
						{
							this.setLastLevel((levelId + 1));
						}
						return (XmlDataAdapter.hasOwnProperty(levelData, "bonus") ? levelData["bonus"] : null);
					}
					return null;
				}
				// The first pass of a level appends a new entry with this attempt's gold and
				// stars.
				newMap = new JsonData();
				newMap.SetJsonType(JsonType.Object);
				newMap["i"] = XmlDataAdapter.attrAsInt(levelData, "id");
				newMap["g"] = gold;
				newMap["s"] = this.getPassLevelStars();
				ourCollection.Add(newMap);
				var oldData = externalLib.Json.ToObject(externalLib.Json.ToJson(ourCollection));
				this.setMap(oldData);
				// On a first pass that reaches star1, the last level becomes levelId+1 without
				// comparing it to its current value, and the first "bonus" child is returned.
				if ((gold >= XmlDataAdapter.attrAsInt(levelData, "star1")))
				{
					this.setLastLevel((levelId + 1));
					System.Collections.Generic.List<XmlNode> bonuses = XmlDataAdapter.getChildrenOfType(levelData, "bonus");
					return (bonuses != null ? bonuses[0] : null);
				}
			return null;
		}
		
		/// <summary>
		/// Picks the first map whose inclusive level_from..level_to range contains the last level.
		/// With last level 15 and a map covering 11..20 with id 2, it returns 2. It returns 0 when
		/// no range matches.
		/// </summary>
		public override int calculateMapId() {
			int mapId = 0;
			int lastLevel = this.getLastLevel();
			System.Collections.Generic.List<XmlNode> mapsData = XmlDataAdapter.getChildrenOfType(LocalServer.instance.gameXML["maps"], "map");
			System.Collections.Generic.List<int> heights = new System.Collections.Generic.List<int>();
			foreach (XmlNode map in mapsData) {
				if (((lastLevel >= XmlDataAdapter.attrAsInt(map, "level_from")) 
							&& (lastLevel <= XmlDataAdapter.attrAsInt(map, "level_to")))) {
					mapId = XmlDataAdapter.attrAsInt(map, "id");
					break;
				}
			}
			return mapId;
		}
		
		/// <summary>
		/// Looks up a chest by its "i" value. An id of -1, no stored chests, or no match all return
		/// null.
		/// </summary>
		public override JsonData getChestDataFromList(int id = -1) {
			if ((id != -1)) {
				object map = this.getChest();
				LitJson.JsonData chestsCopy = new LitJson.JsonData();
				System.Collections.Generic.List<JsonData> mapData = new System.Collections.Generic.List<JsonData>();
				if ((map != null)) {
					chestsCopy = externalLib.Json.ToObject(externalLib.Json.ToJson(map));
					foreach (JsonData key in chestsCopy) {
						mapData.Add(key);
					}
				}
				for (int i = 0; (i < mapData.Count); i = (i + 1)) {
					JsonData chest = mapData[i];
					int i_id = (int)chest["i"];
					if ((i_id == id)) {
						// Missing "s" or "t" fields are filled with CHEST_STATUS_START (0) on the
						// returned entry.
						if (!JsonDataAdapter.hasOwnProperty(chest, "s")) {
							chest["s"] = new JsonData();
							chest["s"] = SBaseProgress.CHEST_STATUS_START;
						}
						if (!JsonDataAdapter.hasOwnProperty(chest, "t")) {
							chest["t"] = new JsonData();
							chest["t"] = SBaseProgress.CHEST_STATUS_START;
						}
						return chest;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Appends a new chest with status CHEST_STATUS_START and "t" set to stars. There is no
		/// check for an existing chest with the same id, so two calls add two entries.
		/// </summary>
		public override void createChest(int id, int stars) {
			// Chests are read through LocalServer.instance.progress, not this instance, and the
			// stored value must be a JsonData list.
			object obj = LocalServer.instance.progress.getChest();
			LitJson.JsonData chestData = new LitJson.JsonData();
			chestData.SetJsonType(JsonType.Array);
			if ((obj != null)) {
				foreach (JsonData key in ((JsonData)obj)) {
					chestData.Add(key);
				}
			}
			LitJson.JsonData newChest = new LitJson.JsonData();
			newChest.SetJsonType(JsonType.Object);
			newChest["i"] = new JsonData(id);
			newChest["t"] = new JsonData(stars);
			newChest["s"] = new JsonData(SBaseProgress.CHEST_STATUS_START);
			chestData.Add(newChest);
			JsonData fdata = JsonMapper.ToObject(externalLib.Json.ToJson(chestData));
			this.setChest(fdata);
		}
		
		/// <summary>
		/// Sets the status of the chief-help entry with this id, adding the entry if it is missing,
		/// and saves the whole list. Returns false without saving when id or status is -1, or when
		/// the entry already has CHIEFSHELP_STATUS_RECEIVED.
		/// </summary>
		public override bool updateChiefshelp(int id = -1, int status = -1) {
			if (((id != -1) 
						&& (status != -1))) {
				LitJson.JsonData progressData = new LitJson.JsonData();
				progressData.SetJsonType(JsonType.Array);
				JsonData oldProgress = this.getChiefHelp();
				JsonData chestData = new JsonData();
				System.Collections.Generic.List<JsonData> mapData = new System.Collections.Generic.List<JsonData>();
				if ((oldProgress != null)) {
					chestData = externalLib.Json.ToObject(externalLib.Json.ToJson(oldProgress));
					foreach (JsonData key in chestData) {
						mapData.Add(key);
					}
				}
				// With an empty or missing stored list, the saved list holds only the new entry.
				if ((mapData.Count > 0)) {
					bool found = false;
					for (int i = 0; (i < mapData.Count); i = (i + 1)) {
						if ((((int)mapData[i]["i"]) == id)) {
							// Returning here leaves the stored list untouched, so a received entry
							// can never be changed back.
							if ((((int)mapData[i]["s"]) == SBaseProgress.CHIEFSHELP_STATUS_RECEIVED)) {
								return false;
							}
							mapData[i]["s"] = status;
							// The stored list is rebuilt from every entry, with the matching one
							// updated in place.
							found = true;
						}
						progressData.Add(mapData[i]);
					}
					if ((found == false)) {
						progressData.Add(this.makeNewHelpData(id, status));
					}
				}
				else {
					progressData.Add(this.makeNewHelpData(id, status));
				}
				// Returning true means the list was saved.
				this.setChiefHelp(progressData);
				return true;
			}
			return false;
		}
		
		private JsonData makeNewHelpData(int id, int status) {
			LitJson.JsonData helpData = new LitJson.JsonData();
			helpData.SetJsonType(JsonType.Object);
			helpData["s"] = status;
			helpData["i"] = id;
			return helpData;
		}
		
		public override void updateBlockPost(int id) {
			this.setBlockPost(id);
		}
		
		private ChiefHelpListResponce makeNewChest(int id, int status) {
			ChiefHelpListResponce ourCollection = new ChiefHelpListResponce();
			ourCollection.ch = new System.Collections.Generic.List<ChiefHelpBodyResponce>();
			ChiefHelpBodyResponce new_chest = new ChiefHelpBodyResponce();
			new_chest.i = id;
			new_chest.s = status;
			ourCollection.ch.Add(new_chest);
			return ourCollection;
		}
		
		/// <summary>
		/// Sets the status of the first chest with this id that is not yet CHEST_STATUS_RECEIVED.
		/// This method cannot create chests: with no stored chests it returns false and saves
		/// nothing.
		/// </summary>
		public override bool updateChest(int id = -1, int status = -1) {
			if (((id != -1) 
						&& (status != -1))) {
				object map = this.getChest();
				LitJson.JsonData chestData = new LitJson.JsonData();
				chestData.SetJsonType(JsonType.Array);
				if ((map != null)) {
					chestData = externalLib.Json.ToObject(externalLib.Json.ToJson(map));
				}
				if ((chestData.Count > 0)) {
					for (int i = 0; (i < chestData.Count); i = (i + 1)) {
						JsonData chest = chestData[i];
						int i_id = ((int)(chest["i"]));
						int i_status = ((int)(chest["s"]));
						// Received chests are skipped, so a claimed chest keeps its status.
						if (((i_id == id) 
									&& (i_status != SBaseProgress.CHEST_STATUS_RECEIVED))) {
							chestData[i]["s"] = status;
							break;
						}
					}
					// The list is saved and true is returned whenever it is non-empty, even if no
					// chest matched.
					this.setChest(chestData);
					return true;
				}
			}
			return false;
		}
	}
}
