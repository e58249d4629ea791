/*
 * Applies the resource rules on top of SBaseUser's cached getters and setters. Each add or dec
 * member reads the current value, changes it, logs the delta and writes it back through the
 * setter, which updates the cache and queues the store. Energy regenerates from a stored
 * timestamp, active actions are filtered for expiry and offer state before being returned, and
 * tutorial progress is merged key by key and then saved whole.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LitJson;
using externalLib;
using utils;

namespace Server
{
	public class SUser : SBaseUser
	{
		/// <summary>
		/// This is a static, mutable field holding the energy granted by addProductsForNewest.
		/// </summary>
		public static int START_LEVEL_PRODUCTS_MINIMUM = 10;
		public static string FIELD_time = "time";
		public static string FIELD_ACTIVE_ACTIONS_level_end = "le";
		public static string FIELD_ACTIVE_ACTIONS_level_start = "ls";	    

		public SUser() {
		}
		
		public override void addProductsForNewest(int openLevel)
		{
			// Only levels 0 to 9 qualify. Any other openLevel returns without a change.
			if (openLevel < 0) {
				return;
			}
			
			if (openLevel > 9)
			{
				return;
			}
			
			int maxEnergy = getMaxEnergy();
			int userEnergy = getEnergy();
			
			// The grant is capped at max energy. With max 50 and energy 45, 45+10 > 50, so energy
			// becomes 50. With energy 30 it becomes 40 through addEnergy.
			if ((userEnergy + START_LEVEL_PRODUCTS_MINIMUM) > maxEnergy)
			{
				setEnergy(maxEnergy);
			}else
			{
				addEnergy(START_LEVEL_PRODUCTS_MINIMUM);
			}
		}

		private bool isTournamentActive()
		{
			int currentTime = LocalServer.instance.unixTime;
			
			double starttime = LocalServer.instance.tourXML.getTourAttribute("start_time");
			double endtime = LocalServer.instance.tourXML.getTourAttribute("end_time");
			
			// Both bounds are inclusive and are compared with the start and end attributes read
			// from the tournament XML.
			return currentTime >= starttime && currentTime <= endtime;
		}

		public override void addTournamentResource(int value)
		{
			// Non-positive values and any value added outside the tournament window are dropped.
			if (value > 0 && isTournamentActive())
			{
				int resource = getTournamentResource();
				resource += value;
				
				setTournamentResource(resource);
			}
		}

		public override void addBonus(XmlNode bonus)
		{
			if(bonus==null){return;}
			
			// Each attribute that is present and positive is added. Absent or non-positive
			// attributes are skipped.
			if(XmlDataAdapter.hasOwnProperty(bonus,"gold") && XmlDataAdapter.attrAsInt(bonus,"gold")>0)
			{
				addGold(XmlDataAdapter.attrAsInt(bonus,"gold"));
			}
			if(XmlDataAdapter.hasOwnProperty(bonus,"money") && XmlDataAdapter.attrAsInt(bonus,"money")>0)
			{
				addMoney(XmlDataAdapter.attrAsInt(bonus,"money"));
			}
			if(XmlDataAdapter.hasOwnProperty(bonus,"keys") && XmlDataAdapter.attrAsInt(bonus,"keys")>0)
			{
				addKeys(XmlDataAdapter.attrAsInt(bonus,"keys"));
			}
			if(XmlDataAdapter.hasOwnProperty(bonus,"energy") && XmlDataAdapter.attrAsInt(bonus,"energy")>0)
			{
				// Regeneration is settled before the bonus is added. Once energy is at or above
				// max, updateEnergy returns without crediting points or moving the timer, so
				// running it after the bonus could lose the points earned up to now.
				updateEnergy();
				addEnergy(XmlDataAdapter.attrAsInt(bonus,"energy"));
			}
		}
		
		public override void addKeys(int value)
		{
			// Only positive key grants are applied. addMoney, addGold and addEnergy accept any
			// sign.
			if (value > 0)
			{
				int keys = getKeys();
				keys += value;
				
				LocalDataManager.logResource(value, LocalDataManager.ResourseType.KEYS, LocalDataManager.OperationType.ADD);
				setKeys(keys);
			}
		}
		
		public override void addMoney(int value)
		{
			UnityEngine.Debug.Log("ADD MONEY " + value);
			int money = getMoney();
			UnityEngine.Debug.Log("ADD MONEY [get] " + money);
			money += value;
			LocalDataManager.logResource(value, LocalDataManager.ResourseType.MONEY, LocalDataManager.OperationType.ADD);
			setMoney(money);
		}
		
		public override void addGold(int value)
		{
			int gold = getGold();
			gold += value;
			
			LocalDataManager.logResource(value, LocalDataManager.ResourseType.GOLD, LocalDataManager.OperationType.ADD);
			setGold(gold);
		}
		
		public override void addEnergy(int value)
		{
			int energy = getEnergy();
			energy += value;
			
			LocalDataManager.logResource(value, LocalDataManager.ResourseType.ENERGY, LocalDataManager.OperationType.ADD);
			setEnergy(energy);
		}

		/// <summary>
		/// This goes through getTokens and setTokens, so it does nothing when the lottery entry has
		/// no "c" field.
		/// </summary>
		public override void addLotteryTokens(int value)
		{
			int tokens = getTokens();
			tokens += value;
			setTokens(tokens);
		}
		
		/// <summary>
		/// Example: energy 10, max 50, stored time 100 and unixTime 1000. 900/360 gives 2, so
		/// energy becomes 12 and the time becomes 100+720 = 820, which keeps the leftover 180 for
		/// the next point.
		/// </summary>
		public override void updateEnergy()
		{
			int maxEnergy = getMaxEnergy();
			int energy = getEnergy();
			if (energy >= maxEnergy)
			{
				return;
			}
			
			int lastEnergyTime = getEnergyTime();
			
			// Both operands are int, so the quotient is already truncated before Math.Floor sees
			// it.
			double delta2 = (LocalServer.instance.unixTime - lastEnergyTime) / SBaseUser.ENERGY_RESTORE_TIME;
			
			int delta = (int)Math.Floor(delta2);
			
			if (delta == 0)
			{
				return;
			}
			
			energy = Math.Min(maxEnergy, energy + delta);
			// When the cap is reached, the timer restarts at now instead of carrying leftover
			// time, so the next point counts from the moment energy was full.
			if (energy == maxEnergy)
			{
				lastEnergyTime = LocalServer.instance.unixTime;
			} else
			{
				lastEnergyTime += (delta * SBaseUser.ENERGY_RESTORE_TIME);
			}
			
			setEnergy(energy);
			setEnergyTime(lastEnergyTime);
		}
		
		public override void decEnergy(int value)
		{
			int now = LocalServer.instance.unixTime;
			
			int maxEnergy = getMaxEnergy();
			int energy = getEnergy();
			// The timer starts only when spending takes energy from full to below max. While
			// energy is full, updateEnergy never moves the timer, so an old time would credit the
			// whole full period. For example, with max 50, energy 50 and a spend of 5, energy
			// becomes 45 and the time becomes now.
			if (energy >= maxEnergy && (energy - value) < maxEnergy)
			{
				
				setEnergyTime(now);
			}
			
			LocalDataManager.logResource(value, LocalDataManager.ResourseType.ENERGY, LocalDataManager.OperationType.DEC);
			energy -= value;
			setEnergy(energy);
		}
		
		public override void decMoney(int value)
		{
			int money = getMoney();
			money -= value;
			LocalDataManager.logResource(value, LocalDataManager.ResourseType.MONEY, LocalDataManager.OperationType.DEC);
			setMoney(money);
		}
		
		public override void decKeys(int value)
		{
			int keys = getKeys();
			keys -= value;
			
			LocalDataManager.logResource(value, LocalDataManager.ResourseType.KEYS, LocalDataManager.OperationType.DEC);
			setKeys(keys);
		}

		public override void decGold(int value)
		{
			// A zero value returns early, so no log entry is written and no store is queued.
			if (value == 0)
				return;
			int gold = getGold();
			gold -= value;
			
			LocalDataManager.logResource(value, LocalDataManager.ResourseType.GOLD, LocalDataManager.OperationType.DEC);
			setGold(gold);
		}

		public override JsonData getActiveActionData()
		{
			JsonData activeActions = getActiveActions();
			// An empty JSON array is switched to an object so that it can be enumerated as a
			// dictionary below.
			if(activeActions != null && activeActions.IsArray && activeActions.Count == 0){
				activeActions.SetJsonType(JsonType.Object);
			}
			JsonData aa = new JsonData();
			aa.SetJsonType(JsonType.Object);
			
			if (activeActions != null) {
			
				bool needUpdateDB = false;
				// The result aa is a new object. An entry with "time" is copied as just {time},
				// and an entry with "le" is copied whole. Entries with neither field are not
				// copied.
				var iter = ((IDictionary)activeActions).Keys;
				foreach (string key in iter){
					
					JsonData item = activeActions[key];
					if (JsonDataAdapter.hasOwnProperty(item, FIELD_time)) {
						JsonData item_time = new JsonData();
						item_time.SetJsonType(JsonType.Object);
						item_time [FIELD_time] = (int)item [FIELD_time];
						int delta = (int)item [FIELD_time] - LocalServer.instance.unixTime;
						
						aa [key] =  item_time;
						// An entry whose time is earlier than unixTime is removed from both aa and
						// activeActions.
						if (delta < 0) {
							needUpdateDB = true;
							unset (ref aa, key);
							// unset builds a new object instead of removing in place, so the loop
							// keeps enumerating the original object's keys.
							unset (ref activeActions, key);
							continue;
						}
					}
					
					if (JsonDataAdapter.hasOwnProperty(item, FIELD_ACTIVE_ACTIONS_level_end)) {
						aa [key] = item;
						// An entry is dropped once the last level from progress is past its "le"
						// value.
						if (LocalServer.instance.progress.getLastLevel() > int.Parse(item[FIELD_ACTIVE_ACTIONS_level_end].ToString())){
							needUpdateDB = true;
							unset (ref aa, key);
							unset (ref activeActions, key);
						}
					}
				}
				
				// When "1008" is present, its offer status decides the outcome. Status 1 removes
				// "1015" and "1016", and any other status removes "1008" itself.
				if (JsonDataAdapter.hasOwnProperty(aa,"1008")) {
					int offer_status = XmlDataAdapter.attrAsInt(LocalServer.instance.offersXML.getOffer("1008"), "status");
					bool isPayBonus = (offer_status == 1) ? true : false;
					if (isPayBonus == true) {
						if (JsonDataAdapter.hasOwnProperty(aa,"1015")) {
							needUpdateDB = true;
							unset (ref aa, "1015");
						}
						if (JsonDataAdapter.hasOwnProperty(aa,"1016")) {
							needUpdateDB = true;
							unset (ref aa, "1016");
						}
					} else {
						if (JsonDataAdapter.hasOwnProperty(aa, "1008")) {
							unset (ref aa, "1008");
							needUpdateDB = true;
						}
					}
				}
				// The filtered aa replaces the stored active actions only when something was
				// removed, and that includes the time-only copies made above.
				if (needUpdateDB) {
					setActiveActions(aa);
				}
			}
			return aa;
		}		
		
		/// <summary>
		/// Returns a copy of jsonData through the ref argument. For an array, every element that
		/// has key as a property is left out. For an object, only that key is left out. Any other
		/// JSON type yields an empty, untyped JsonData.
		/// </summary>
		private void unset(ref JsonData jsonData, string key){
			JsonData unsetResult = new JsonData();
			if (jsonData.IsArray) {
				unsetResult.SetJsonType(JsonType.Array);
				for(int k=0; k<jsonData.Count; k++){
					if(!JsonDataAdapter.hasOwnProperty(jsonData[k],key)){
						unsetResult.Add(jsonData[k]);
					}
				}
			}else if (jsonData.IsObject) {
				unsetResult.SetJsonType(JsonType.Object);
				var iter = ((IDictionary)jsonData).Keys;
				foreach (string item in iter) {
					if(item != key){
						unsetResult[item] = jsonData[item];
					}
				}
			}
			jsonData = unsetResult;
		}
		
		public override void addInfinityEnegryTime(int count)
		{
			int now = LocalServer.instance.unixTime;
			int timerTime = getInfinityEnegryTime();
			// An expired timer restarts from now, and a running one is extended. With now 1000, a
			// timer of 1200 and a count of 300, the result is 1500. With a timer of 800, it is
			// 1300.
			if (now > timerTime)
			{
				setInfinityEnegryTime(now + count);
			} else
			{
				setInfinityEnegryTime(timerTime + count);
			}
		}
		
		private bool isExists(string id)
		{
			bool exists = false;
			string[] checkPoints = XmlDataAdapter.attrAsString(LocalServer.instance.gameXML["tutorial"], "checkPoint").Split(',');
			for (int i = 0; i < checkPoints.Length; i += 1)
			{
				// This is a substring match, so the id "1" also matches the checkpoint "12".
				if (checkPoints[i].IndexOf(id) != -1)
				{
					exists = true;
					break;
				}
			}
			return exists;
		}
		
		public bool checkTutor(JsonData updated)
		{
			// The result is true only if every key of updated is found, by isExists, in the
			// comma-separated checkPoint list of the tutorial XML node. Null or empty input gives
			// false.
			if (updated == null || updated.Count == 0)
				return false;
				
			Dictionary<string, object> objectTutor = new Dictionary<string, object>();
			if ((updated != null) && (updated.Count > 0)) {
				objectTutor = Json.ToObject<Dictionary<string, object>>(Json.ToJson(updated));
			}
			
				string[] checkPoints = XmlDataAdapter.attrAsString(LocalServer.instance.gameXML["tutorial"], "checkPoint").Split(',');
				foreach (KeyValuePair<string, object> pair in objectTutor)
				{
					if(!this.isExists(pair.Key))
					{
						return false;
					}
				}
				return true;
		}
		
		public override void  updateTutorialNew (JsonData updated)
		{
			this.checkTutor(updated);
			
			JsonData userData_t = getTutorial();
			// getTutorial returns the cached instance, so the edits below change it directly. An
			// empty array is first turned into an object so that it can take keys.
			if (userData_t.IsArray && userData_t.Count == 0) {
				userData_t.SetJsonType(JsonType.Object);
			}
			var iter = ((IDictionary)updated).Keys;
			foreach (string key in iter) {
				JsonData value = updated [key];
				
				// The values 1 and 0 overwrite the key.
				if ((value.IsInt && (int)value == 1) || ((int)value == 0)) {
					userData_t [key] = value;
				} else if (!JsonDataAdapter.hasOwnProperty(userData_t, key)) {
					JsonData newValue = new JsonData ();
					newValue.SetJsonType (JsonType.Array);
					newValue.Add (value);
					userData_t [key] = new JsonData();					
					userData_t [key] = newValue;
				} else if (userData_t[key].IsArray) {					
					if (userData_t[key] != value) {
						userData_t[key].Add(value);
					}else{					
						userData_t[key] = new JsonData();
						userData_t[key] = value;
					}
				}
			}
			// The whole merged tutorial object is cached and queued in one call.
			setTutorial (userData_t);

		}
		
		
	}
}
