/*
 * Keeps the player's resources and progress fields for a locally run server. Most getters follow
 * one pattern: look the value up in LocalServer.instance.properties under a "u_" key, seed it from
 * the login JSON in userObject on a miss, then return it, usually logging a GET. Each setter
 * writes that cache first and then queues the same field through LocalDataManager.asyncDataUpdate,
 * so later getters see the new value without reloading. userObject must therefore be assigned
 * before the first read of any field not yet cached. Daily counters skip the cache and live in
 * PlayerPrefsModifyHelper, and the virtual add, dec and update members have empty bodies here.
 */
using System.Collections.Generic;
using System.Xml;
using LitJson;

namespace Server
{
	public partial class SBaseUser : ISUser
	{
		/**
		 * Keys
		 */
		protected const string KEY_HERO = "h";
		/// <summary>
		/// Short field names used in the user JSON and in asyncDataUpdate calls. For the scalar
		/// fields, the cache key in LocalServer.instance.properties is "u_" plus the same letters,
		/// so gold under "g" is cached as "u_g" and max energy under "me" as "u_me".
		/// </summary>
		protected const string KEY_GOLD = "g";
		protected const string KEY_MONEY = "m";
		protected const string KEY_KEYS = "k";
		protected const string KEY_ENERGY = "e";
		/// <summary>
		/// Energy is regained one point per this many units of LocalServer.instance.unixTime.
		/// SUser.updateEnergy divides the elapsed time by it, so 720 elapsed gives 2 points and 359
		/// gives none.
		/// </summary>
		public const int  ENERGY_RESTORE_TIME = 360;
		protected const string KEY_ENERGY_TIME = "et";
		protected const string KEY_MAX_ENERGY = "me";
		protected const string KEY_REG_TIME = "rt";
		protected const string KEY_LAST_TIME = "lt";
		protected const string KEY_TUTORIAL = "t";
		protected const string KEY_SEND_GIFT = "sg";
		protected const string KEY_INFINITY_ENERGY_TIME = "ie";
		protected const string KEY_ACTIVE_ACTIONS = "aa";
		protected const string KEY_GUID = "gu";
		protected const string KEY_GAME_GUID = "ggu";
		protected const string KEY_TOURNAMENT_RESOURCE = "tr";
		protected const string KEY_TOURNAMENT_DATA = "td";
		protected const string KEY_UNLOCK_ACCEPT = "ua";
		protected const string KEY_UNLOCK_LEVELS = "ul";
		/// <summary>
		/// The three daily keys here are also used directly as PlayerPrefsModifyHelper keys by the
		/// daily counter methods, not as user JSON fields.
		/// </summary>
		protected const string KEY_DAILY_VISIT = "d";
		protected const string KEY_DAILY_RECEIVE = "dr";
		protected const string KEY_DAILY_RECEIVE_TIME = "drt";
		protected const string KEY_SOCIAL_TOKEN = "st";
		protected const string KEY_GAME_VERSION = "gv";
		protected const string KEY_ASK_PRODUCTS = "ap";
		protected const string KEY_ASK_PRODUCTS_TIME = "apt";
		protected const string KEY_ASK_PRODUCTS_FLAG = "apf";
		protected const string KEY_VIRAL_QUEST = "vq";
		protected const string KEY_READS_MESSAGES = "a";
		protected const string KEY_RETARGETS = "b";
		protected const string KEY_USER_REWARDS_AFTER_ENTER_IN_GAME = "f";
		protected const string KEY_LINKS = "j";

		protected const string KEY_VIP = "v";

		/// <summary>
		/// The FIELD_VIP_ letters reuse letters that top-level KEY_ constants also use ("a", "b",
		/// "c", "j" and others), so they only stay distinct when used inside the VIP entry and not
		/// at the top level of the user data.
		/// </summary>
		protected const string FIELD_VIP_id = "a";
		protected const string FIELD_VIP_price = "b";
		protected const string FIELD_VIP_active_to = "c";
		protected const string FIELD_VIP_unlim_lives_to = "d";
		protected const string FIELD_VIP_boost_discount = "e";
		protected const string FIELD_VIP_available_skins = "f";
		protected const string FIELD_VIP_subscription_id = "g";
		protected const string FIELD_VIP_cancel = "i";
		protected const string FIELD_VIP_activate_time = "j";

		protected const string KEY_LAST_ACCESS_TO_ACTION_PE = "c";
		protected const string KEY_SESSION_START_AD_ID = "z";
		protected const string KEY_SESSION_START_REF_PARAMS = "rp";
		protected const string KEY_BIRTHDAY = "y";
		protected const string KEY_BIRTHDAY_REWARD_ALLOW = "x";
		protected const string KEY_PERMISSIONS = "p";
    protected const string KEY_SESSION_START_TIME = "ss";
    protected const string KEY_SOCIAL_DATA_NAME = "nn";
    protected const string KEY_SOCIAL_DATA_IMAGE = "ni";
    protected const string KEY_BANK_COEFFICIENT = "q";

		protected const string KEY_LOTTERY = "l";

		/// <summary>
		/// Parent keys of the stored login data for asyncDataUpdate and getDataByKey: empty, so
		/// the lottery, viral quest and active actions sit at the top of "response", where the
		/// login answer has them.
		/// </summary>
		protected const string DB_UD = "";
		protected const string DB_USER = "";

    protected const string KEY_BENEFIT_NEXT_PAYMENT = "o";

    /// <summary>
    /// These viral fields are static but not const, so they can be reassigned at runtime. The
    /// status values run START 0, COMPLETE 1 and REWARD_GET 2.
    /// </summary>
    public static int FIELD_VIRAL_STATUS_START = 0;
    /**viral format*/
    public static string FIELD_VIRAL_GROUP_CONNECT = "g";
    public static string FIELD_VIRAL_WALL_POST = "w";
    public static string FIELD_VIRAL_INVITE_FRIENDS = "i";
    public static string FIELD_VIRAL_LEVEL_PASS = "l";
    public static string FIELD_VIRAL_STATUS = "s";
    public static string FIELD_VIRAL_STATUS_TIME = "st";
    public static int FIELD_VIRAL_STATUS_COMPLETE = 1;
    public static int FIELD_VIRAL_STATUS_REWARD_GET = 2;
    public static string FIELD_VIRAL_REWARD = "r";

    // флаг того, видели ли такое предложение или нет
    protected const int FLAG_PRODUCTS_REQUEST_IS_SEE = 1;
    protected const int FLAG_PRODUCTS_REQUEST_IS_NOT_SEE = 0;

    protected const int MAX_ENERGY = 50;
    
    protected const int GOLD_START = 2200;
    protected const int MONEY_START = 0;
    protected const int ENERGY_START = 50;
    protected const int KEYS_START = 0;

    /**
    * For hero
    */
    protected const int HERO_UNKNOWN = 0;
    protected const int HERO_MAN     = 1;
    protected const int HERO_WOMAN   = 2;
    protected const int HERO_WOMAN2   = 3;

    /// <summary>
    /// Scratch dictionary shared by the setters. Each setter replaces it with a new instance before
    /// adding its one entry, so one setter never sends another setter's key. setTokens uses a local
    /// dictionary instead.
    /// </summary>
    private Dictionary<string, object> pairs;

		/// <summary>
		/// The raw login JSON. It is read only when the properties cache lacks a field, so
		/// replacing it after a field has been read does not change what that field's getter
		/// returns.
		/// </summary>
		private JsonData	_userObject;
		
		/// <summary>
		/// _maxEnergy, _tokens and _energy hold the last value a getter produced. Each call
		/// overwrites them, and getTokens resets _tokens to 0 before reading.
		/// </summary>
		private int _maxEnergy;

		private int _tokens;
	    
		private int _energy;
		
		public SBaseUser()
		{
		}

		public JsonData userObject
		{
			set{
				_userObject = value;
			}
			get{
				return _userObject;
			}
		}

		/// <summary>
		/// Cached under "u_ul". After setUnlockLevels, the JsonData passed in is the same instance
		/// this returns.
		/// </summary>
		public object getUnlockLevels()
		{
			object result = null;
			// TryGetValue only tests whether the key exists, and its out value is discarded. The
			// return then reads the dictionary again, so a freshly seeded value and one already
			// cached come back the same way.
			if (!LocalServer.instance.properties.TryGetValue("u_ul", out result)) 
			{
				LocalServer.instance.properties["u_ul"] = userObject [KEY_UNLOCK_LEVELS];
			}
			
			return LocalServer.instance.properties["u_ul"];
		}

		public void setUnlockLevels(JsonData data)
		{
			LocalServer.instance.properties["u_ul"] = data;

			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_UNLOCK_LEVELS, data);
            LocalDataManager.asyncDataUpdate("u", KEY_UNLOCK_LEVELS,pairs);
		}

	    /// <summary>
	    /// This is the same pattern under "u_t". The returned JsonData is the cached instance
	    /// itself, so a caller that edits it, as SUser.updateTutorialNew does, changes the cache
	    /// before setTutorial persists it.
	    /// </summary>
	    public JsonData getTutorial()
		{
			object result = null;
			if (!LocalServer.instance.properties.TryGetValue("u_t", out result)) 
			{
				LocalServer.instance.properties["u_t"] = userObject ["t"];
			}

			JsonData userObject_t = (JsonData)LocalServer.instance.properties["u_t"];
			return userObject_t;
		}

		public void setTutorial(JsonData tutorial)
		{
			LocalServer.instance.properties["u_t"] = tutorial;

			pairs = new Dictionary<string, object>();
			pairs.Add("t", tutorial);
            LocalDataManager.asyncDataUpdate("u", "t", pairs);
		}

		/// <summary>
		/// The seed uses a hard cast with no fallback for an absent "me" field, unlike getEnergy,
		/// which falls back to 0.
		/// </summary>
		public int getMaxEnergy()
		{
			object result = null;
			if (!LocalServer.instance.properties.TryGetValue("u_me", out result)) 
			{
				LocalServer.instance.properties["u_me"] = (int)_userObject[KEY_MAX_ENERGY];
			}
			
			// The cache can hold a boxed int written by a setter or JsonData from seeding, as
			// getTournamentResource stores. Parsing the string form reads either one.
			_maxEnergy = int.Parse(LocalServer.instance.properties["u_me"].ToString());
			LocalDataManager.logResource(_maxEnergy, LocalDataManager.ResourseType.ENERGY_MAX, LocalDataManager.OperationType.GET);
			return _maxEnergy;
		}

		public void setMaxEnergy(int energy)
		{
			_energy = energy;
			// The cache is written before the store is queued, so a getter called right afterwards
			// returns the new value whenever asyncDataUpdate completes.
			LocalServer.instance.properties["u_me"] = energy;
			
			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_MAX_ENERGY, energy);
            LocalDataManager.asyncDataUpdate("u", KEY_MAX_ENERGY, pairs);
			
			LocalDataManager.logResource(energy, LocalDataManager.ResourseType.ENERGY_MAX, LocalDataManager.OperationType.SET);
		}

		/// <summary>
		/// The tokens are read from LocalDataManager's stored lottery entry and not from the
		/// properties cache. The result is the entry's "c" field, or 0 when the entry is missing or
		/// has no "c".
		/// </summary>
		public int getTokens()
		{
			
			_tokens = 0;
			
			JsonData userObject_l  =  (JsonData)LocalDataManager.getDataByKey(DB_UD, Server.SBaseUser.KEY_LOTTERY);
			if (userObject_l != null && utils.JsonDataAdapter.hasOwnProperty(userObject_l, "c"))
			{
					_tokens = (int)userObject_l ["c"];	
			}
			
			return _tokens;
		}
	
		/// <summary>
		/// Only an existing "c" field is changed. If the lottery entry is missing or lacks "c",
		/// nothing is written, so SUser.addLotteryTokens then has no effect. The entry is edited in
		/// place and then sent back whole under KEY_LOTTERY.
		/// </summary>
		public void setTokens(int tokens)
		{
			UnityEngine.Debug.Log("SET TOKENS " + tokens);
			JsonData userObject_l  =  (JsonData)LocalDataManager.getDataByKey(DB_UD, Server.SBaseUser.KEY_LOTTERY);
			if (userObject_l != null && utils.JsonDataAdapter.hasOwnProperty(userObject_l, "c"))
			{
				userObject_l ["c"] = tokens;
				
				Dictionary<string, object> pairs = new Dictionary<string, object>();
				pairs.Add(Server.SBaseUser.KEY_LOTTERY, userObject_l);
	            LocalDataManager.asyncDataUpdate(DB_UD, Server.SBaseUser.KEY_LOTTERY, pairs);
			}
		}

		/// <summary>
		/// An absent "e" field seeds the cache with 0.
		/// </summary>
		public int getEnergy()
		{
			object result = null;
			if (!LocalServer.instance.properties.TryGetValue("u_e", out result)) 
			{
				LocalServer.instance.properties["u_e"] = utils.JsonDataAdapter.hasOwnProperty(userObject, "e")?(int)userObject["e"]:0;
			}
			
			_energy = int.Parse(LocalServer.instance.properties["u_e"].ToString());
			LocalDataManager.logResource(_energy, LocalDataManager.ResourseType.ENERGY, LocalDataManager.OperationType.GET);
			return _energy;
		}
		
		public void setEnergy(int energy)
		{
			UnityEngine.Debug.Log("SET ENERGY " + energy);
			_energy = energy;
			LocalServer.instance.properties["u_e"] = energy;
			
			pairs = new Dictionary<string, object>();
			pairs.Add("e", _energy);
            LocalDataManager.asyncDataUpdate("u", "e", pairs);
			LocalDataManager.logResource(energy, LocalDataManager.ResourseType.ENERGY, LocalDataManager.OperationType.SET);
		}

		/// <summary>
		/// This time is the base from which SUser.updateEnergy counts regeneration, so writing it
		/// restarts the regeneration timer.
		/// </summary>
		public void setEnergyTime(int energyTime)
		{
			UnityEngine.Debug.Log("SET ENERGY TIME " + energyTime);
			LocalServer.instance.properties["u_et"] = energyTime;

			
			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_ENERGY_TIME, energyTime);
            LocalDataManager.asyncDataUpdate("u", KEY_ENERGY_TIME, pairs);
			LocalDataManager.logResource(energyTime, LocalDataManager.ResourseType.ENERGY_TIME, LocalDataManager.OperationType.SET);
		}

		public int getEnergyTime()
		{
			object result = null;
			if (!LocalServer.instance.properties.TryGetValue("u_et", out result)) 
			{
				LocalServer.instance.properties["u_et"] = utils.JsonDataAdapter.hasOwnProperty(userObject, KEY_ENERGY_TIME)? (int) userObject[KEY_ENERGY_TIME] : 0;
			}
			
			int energyTime = int.Parse(LocalServer.instance.properties["u_et"].ToString());
			LocalDataManager.logResource(energyTime, LocalDataManager.ResourseType.ENERGY_TIME, LocalDataManager.OperationType.GET);
			return energyTime;
		}
		
		/// <summary>
		/// The value defaults to 0 when "lt" is absent, and unlike the resource getters it is not
		/// logged.
		/// </summary>
		public int getLastTime()
		{
			object result = null;
			if (!LocalServer.instance.properties.TryGetValue("u_lt", out result)) 
			{
				LocalServer.instance.properties["u_lt"] = utils.JsonDataAdapter.hasOwnProperty(userObject, KEY_LAST_TIME)? (int) userObject[KEY_LAST_TIME] : 0;
			}
			
			int lastTime = int.Parse(LocalServer.instance.properties["u_lt"].ToString());
			return lastTime;
		}
		
		public void setLastTime(int lastTime)
		{
			UnityEngine.Debug.Log("SET LAST TIME " + lastTime);
			LocalServer.instance.properties["u_lt"] = lastTime;
			
			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_LAST_TIME, lastTime);
            LocalDataManager.asyncDataUpdate("u", KEY_LAST_TIME, pairs);
		}

        /// <summary>
        /// On the first call on a device, the value 1 is written, saved and returned. Later calls
        /// return the stored value.
        /// </summary>
        public int getDailyCounter()
		{
            if (PlayerPrefsModifyHelper.HasKey(KEY_DAILY_VISIT))
			{
                return PlayerPrefsModifyHelper.GetInt(KEY_DAILY_VISIT, 0);
			}
			else
			{
                PlayerPrefsModifyHelper.SetInt(KEY_DAILY_VISIT, 1);//начальное значение = 1
                PlayerPrefsModifyHelper.Save();
			}

            return PlayerPrefsModifyHelper.GetInt(KEY_DAILY_VISIT, 0);
		}

		public void setDailyCounter(int d)
		{
            PlayerPrefsModifyHelper.SetInt(KEY_DAILY_VISIT, d);
            PlayerPrefsModifyHelper.Save();
		}

        /// <summary>
        /// When the key is missing, 0 is written and saved so the key exists from then on.
        /// getDailyReceiveDate does the same.
        /// </summary>
        public int getDailyReceive()
		{
			int result = 0;
            if (PlayerPrefsModifyHelper.HasKey(KEY_DAILY_RECEIVE))
            {
                result = PlayerPrefsModifyHelper.GetInt(KEY_DAILY_RECEIVE, 0);
			} else {
                PlayerPrefsModifyHelper.SetInt(KEY_DAILY_RECEIVE,result);
                PlayerPrefsModifyHelper.Save();
			}

			return result;
		}

        public void setDailyReceive(int dr)
		{
            PlayerPrefsModifyHelper.SetInt(KEY_DAILY_RECEIVE,dr);
            PlayerPrefsModifyHelper.Save();
		}
		
		public void setDailyReceiveDate(int r)
		{
			PlayerPrefsModifyHelper.SetInt(KEY_DAILY_RECEIVE_TIME,r);
			PlayerPrefsModifyHelper.Save();
		}
		
		public int getDailyReceiveDate()
		{
			int result = 0;
			if (PlayerPrefsModifyHelper.HasKey(KEY_DAILY_RECEIVE_TIME))
			{
				result = PlayerPrefsModifyHelper.GetInt(KEY_DAILY_RECEIVE_TIME, 0);
			} else {
				PlayerPrefsModifyHelper.SetInt(KEY_DAILY_RECEIVE_TIME,result);
				PlayerPrefsModifyHelper.Save();
			}
			
			return result;
		}

        /// <summary>
        /// The raw cached object is logged, which may be JsonData or int, while the return value is
        /// always parsed to int. The value defaults to 0 when "ie" is absent.
        /// </summary>
        public int getInfinityEnegryTime()
		{
			object result = null;
			if (!LocalServer.instance.properties.TryGetValue("u_ie", out result)) 
			{
				LocalServer.instance.properties["u_ie"] = utils.JsonDataAdapter.hasOwnProperty(userObject, KEY_INFINITY_ENERGY_TIME)? (int) userObject [KEY_INFINITY_ENERGY_TIME] : 0;
			}

			object counter = LocalServer.instance.properties["u_ie"];

			LocalDataManager.logResource(counter, LocalDataManager.ResourseType.INFINITY_ENERGY_TIME, LocalDataManager.OperationType.GET);
			return int.Parse(LocalServer.instance.properties["u_ie"].ToString());
		}

		public void setInfinityEnegryTime(int time)
		{
			UnityEngine.Debug.Log("SET INFINITY ENEGRY TIME " + time);
			LocalServer.instance.properties["u_ie"] = time;
			
			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_INFINITY_ENERGY_TIME, time);
            LocalDataManager.asyncDataUpdate("u", KEY_INFINITY_ENERGY_TIME, pairs);
			LocalDataManager.logResource(time, LocalDataManager.ResourseType.INFINITY_ENERGY_TIME, LocalDataManager.OperationType.SET);
		}

		/// <summary>
		/// The money, keys and gold getters seed by hard-casting the user JSON field, with no
		/// default for an absent field.
		/// </summary>
		public int getMoney()
		{
			object result = null;
			if (!LocalServer.instance.properties.TryGetValue("u_m", out result)) 
			{
				LocalServer.instance.properties["u_m"] = (int)userObject ["m"];
			}
			
			int money = int.Parse(LocalServer.instance.properties["u_m"].ToString());
			LocalDataManager.logResource(money, LocalDataManager.ResourseType.MONEY, LocalDataManager.OperationType.GET);
			return money;
		}
		
		public void setMoney(int money)
		{
			UnityEngine.Debug.Log("SET MONEY " + money);
			LocalServer.instance.properties["u_m"] = money;
			
			pairs = new Dictionary<string, object>();
			pairs.Add("m", money);
            LocalDataManager.asyncDataUpdate("u", "m", pairs);
			LocalDataManager.logResource(money, LocalDataManager.ResourseType.MONEY, LocalDataManager.OperationType.SET);
		}
		
		public int getKeys()
		{
			object result = null;
			if (!LocalServer.instance.properties.TryGetValue("u_k", out result)) 
			{
				LocalServer.instance.properties["u_k"] = (int)userObject ["k"];
			}
			
			object keys = LocalServer.instance.properties["u_k"];
			LocalDataManager.logResource(keys, LocalDataManager.ResourseType.KEYS, LocalDataManager.OperationType.GET);
			return int.Parse(LocalServer.instance.properties["u_k"].ToString());
		}
		
		public void setKeys(int keys)
		{
			UnityEngine.Debug.Log("SET KEYS " + keys);
			LocalServer.instance.properties["u_k"] = keys;
			
			pairs = new Dictionary<string, object>();
			pairs.Add("k", keys);
            LocalDataManager.asyncDataUpdate("u", "k", pairs);
			LocalDataManager.logResource(keys, LocalDataManager.ResourseType.KEYS, LocalDataManager.OperationType.SET);
		}
		
		public int getGold()
		{
			object result = null;
			if (!LocalServer.instance.properties.TryGetValue("u_g", out result)) 
			{
				LocalServer.instance.properties["u_g"] = (int)userObject ["g"];
			}
			
			object gold = LocalServer.instance.properties["u_g"];
			LocalDataManager.logResource(gold, LocalDataManager.ResourseType.GOLD, LocalDataManager.OperationType.GET);
			return int.Parse(LocalServer.instance.properties["u_g"].ToString());
		}
		
		public void setGold(int gold)
		{
			UnityEngine.Debug.Log("SET GOLD " + gold);
			LocalServer.instance.properties["u_g"] = gold;
			
			pairs = new Dictionary<string, object>();
			pairs.Add("g", gold);
            LocalDataManager.asyncDataUpdate("u", "g", pairs);
			LocalDataManager.logResource(gold, LocalDataManager.ResourseType.GOLD, LocalDataManager.OperationType.SET);
		}
		
		/// <summary>
		/// The cache key here is the field key "aa" itself, without the "u_" prefix, and it is
		/// seeded from LocalServer.instance.activeActions instead of userObject.
		/// </summary>
		public JsonData getActiveActions()
		{
			object result = null;
			if (!LocalServer.instance.properties.TryGetValue(KEY_ACTIVE_ACTIONS, out result)) 
			{
				LocalServer.instance.properties[KEY_ACTIVE_ACTIONS] = LocalServer.instance.activeActions;
			}
			
			return (JsonData)LocalServer.instance.properties[KEY_ACTIVE_ACTIONS];
		}
		
		public void setActiveActions(JsonData a)
		{
			LocalServer.instance.properties[KEY_ACTIVE_ACTIONS] = a;
			
			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_ACTIVE_ACTIONS, a);
            // DB_USER is empty, so the active actions are written at the top level of the stored
            // data.
            LocalDataManager.asyncDataUpdate(DB_USER, KEY_ACTIVE_ACTIONS, pairs);
		}

		/// <summary>
		/// A null field is replaced by a JsonData 0, so the cache holds JsonData on both branches
		/// and the value is read back through int.Parse.
		/// </summary>
		public int getTournamentResource()
		{
			object result = null;
			if (!LocalServer.instance.properties.TryGetValue("u_tr", out result)) 
			{
				LocalServer.instance.properties["u_tr"] = (userObject[KEY_TOURNAMENT_RESOURCE] != null) ? userObject[KEY_TOURNAMENT_RESOURCE] : (JsonData) 0;
			}
			
			return int.Parse(LocalServer.instance.properties["u_tr"].ToString());
		}
		
		public void setTournamentResource(int res)
		{
			LocalServer.instance.properties["u_tr"] = res;
			
			pairs = new Dictionary<string, object>();
			pairs.Add(KEY_TOURNAMENT_RESOURCE, res);
            LocalDataManager.asyncDataUpdate("u", KEY_TOURNAMENT_RESOURCE, pairs);
		}

    /// <summary>
    /// The value is seeded from LocalServer.instance.vq. A null is cached as well, and TryGetValue
    /// finds the key even with a null value, so later calls keep returning null without checking vq
    /// again.
    /// </summary>
    public JsonData getViralQuest()
    {
      object result = null;
      if (!LocalServer.instance.properties.TryGetValue(KEY_VIRAL_QUEST, out result))
      {
        LocalServer.instance.properties[KEY_VIRAL_QUEST] = (LocalServer.instance.vq != null) ? LocalServer.instance.vq : null;
      }

      return (JsonData)LocalServer.instance.properties[KEY_VIRAL_QUEST];
    }

    public void setViralQuest(JsonData a)
    {
      LocalServer.instance.properties[KEY_VIRAL_QUEST] = a;

      pairs = new Dictionary<string, object>();
      pairs.Add(KEY_VIRAL_QUEST, a);
      LocalDataManager.asyncDataUpdate(DB_UD, KEY_VIRAL_QUEST, pairs);
    }

		/// <summary>
		/// This has nothing to flush, because every setter already queues its own field.
		/// </summary>
		public void save()
		{
		}

		/// <summary>
		/// The update, dec and add hooks have empty bodies here, and SUser overrides them with the
		/// arithmetic. On a plain SBaseUser they change nothing.
		/// </summary>
		public virtual void updateEnergy()
		{
		}
		
		public virtual void decEnergy(int value)
		{
		}
		
		public virtual void decMoney(int value)
		{
		
		}
		
		public virtual void decKeys(int value)
		{
		
		}
		
		public virtual void decGold(int value)
		{
		
		}
		
		public virtual void addGold(int value)
		{
		
		}

		public virtual void addProductsForNewest(int openLevel)
		{
		}
    
    public virtual void addBonus(XmlNode value)
		{
		}

		public virtual void addKeys(int value)
		{
		
		}
    
		public virtual void addMoney(int value)
		{
		
		}
		
		public virtual void addEnergy(int value)
		{
		}

		public virtual void addLotteryTokens(int value)
		{
		}

		/// <summary>
		/// The base class has no filtering, so it returns null.
		/// </summary>
		public virtual JsonData getActiveActionData()
		{
			return null;
		}

		public virtual void addTournamentResource(int value)
		{
		}

		public virtual void addInfinityEnegryTime(int count)
		{
		}
		
		public virtual void  updateTutorialNew (LitJson.JsonData updated)
		{
		}
		
	}
}
