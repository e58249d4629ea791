/*
 * Reads and writes the player's level progress: map entries, bonus map, chief help, chests, block
 * post, last and started level, and map id. Each getter caches its value in
 * LocalServer.instance.properties under "p_" plus the field key, filling it once from
 * progressObject. Each setter writes that cache and then queues an async update of the same field
 * under "p". Since getters read the cache first, progressObject only supplies values that have not
 * been read or set yet. SBaseProgress's virtual methods do nothing and return defaults, and
 * SProgress overrides them.
 */
namespace Server {
    using LitJson;
    using System.Collections.Generic;
    using System.Xml;
    using utils;

    public class SBaseProgress : ISProgress {

        protected const int DEFAULT_MAP_ID = 0;

        protected const int DEFAULT_BLOCK_POST = 0;

        /// <summary>
        /// These short keys are the field names in progressObject and in saved updates. Several
        /// getters and setters also write the same letters as literals.
        /// </summary>
        protected const string KEY_MAP = "m";

        protected const string KEY_BONUS_MAP = "bm";

        protected const string KEY_LAST_LEVEL = "c";

        protected const string KEY_BLOCK_POST = "b";

        protected const string KEY_CHIEF_HELP = "ch";

        protected const string KEY_CHEST = "ce";

        protected const string KEY_LAST_VERSION_LEVELS_CONFIG = "a";

        protected const string KEY_STARTED_LEVEL = "d";

        protected const string KEY_MAP_ID = "e";

        protected const string KEY_VIP = "v";

        protected const string KEY_CHEST_NEED_REGENERATE = "r";

        protected const string KEY_MAP_OLD = "mo";

        /// <summary>
        /// Status values for entries in the chief-help list. SProgress refuses to change an entry
        /// that already has the received status.
        /// </summary>
        public static int CHIEFSHELP_STATUS_OPEN = 0;

        public static int CHIEFSHELP_STATUS_RECEIVED = 1;

        public const int AUTO_REWARD_TO = 13;
        
        public const int CHEST_STATUS_START = 0;

        public const int CHEST_STATUS_AVAILABLE = 1;

        public const int CHEST_STATUS_RECEIVED = 2;

        protected const int MAX_STARS = 3;
        
        /// <summary>
        /// Rebuilt by each setter to hold the single field being saved.
        /// </summary>
        private Dictionary<string, object> pairs;

        public SBaseProgress() {
            return;
        }

        /// <summary>
        /// Raw progress JSON used only to seed cache entries that are not set yet, so it must be
        /// assigned before the first getter call.
        /// </summary>
        public JsonData progressObject {
            get;
            set;
        }

        /// <summary>
        /// Returns the highest star count whose gold threshold is met, testing star3, then star2,
        /// then star1. A threshold read as -1 is skipped. With star1=100, star2=200, star3=300 and
        /// gold 250, star3 fails and star2 passes, giving 2. Gold 50 gives 0.
        /// </summary>
        public int calculateStartsCount(XmlNode levelData, int gold) {
            int stars = 0;
            for (int i = 3; i >= 1; i--) {
                if (XmlDataAdapter.attrAsInt(levelData, ("star" + i), true) != -1) {
                    if (gold >= XmlDataAdapter.attrAsInt(levelData, ("star" + i))) {
                        stars = i;
                        break;
                    }
                }
            }
            return stars;
        }

        /// <summary>
        /// Unlike the other getters, this reads "b" from progressObject with no existence check, so
        /// the field must be present on the first call.
        /// </summary>
        public int getBlockPost() {
            object post;
            if (!LocalServer.instance.properties.TryGetValue("p_b", out post)) {
                LocalServer.instance.properties["p_b"] = (int)this.progressObject["b"];
            }
            // Going through ToString and int.Parse accepts the cached value whether it was stored
            // as an int or in some other form.
            return int.Parse(LocalServer.instance.properties["p_b"].ToString());
        }

        public int getStartedLevel() {
            object post;
            if (!LocalServer.instance.properties.TryGetValue("p_d", out post)) {
                // A missing "d" field seeds 0. The same pattern covers "c" and "e" below.
                LocalServer.instance.properties["p_d"] = (JsonDataAdapter.hasOwnProperty(this.progressObject, "d") ? ((int)this.progressObject["d"]) : 0);
            }
            return int.Parse(LocalServer.instance.properties["p_d"].ToString());
        }

        /// <summary>
        /// The setters below all follow this order: update the cache first so later getters see the
        /// new value at once, then queue the save.
        /// </summary>
        public void setStartedLevel(int id) {
            LocalServer.instance.properties["p_d"] = id;
            this.pairs = new Dictionary<string, object>();
            this.pairs.Add("d", id);
            LocalDataManager.asyncDataUpdate("p", "d", this.pairs);
        }

        public void setLastLevel(int levelId) {
            LocalServer.instance.properties["p_c"] = levelId;
            this.pairs = new Dictionary<string, object>();
            this.pairs.Add("c", levelId);
            LocalDataManager.asyncDataUpdate("p", "c", this.pairs);
        }

        public int getMapId() {
            object post;
            if (!LocalServer.instance.properties.TryGetValue("p_e", out post)) {
                LocalServer.instance.properties["p_e"] = (JsonDataAdapter.hasOwnProperty(this.progressObject, "e") ? ((int)this.progressObject["e"]) : 0);
            }
            return int.Parse(LocalServer.instance.properties["p_e"].ToString());
        }

        public void setMapId(int i) {
            LocalServer.instance.properties["p_e"] = i;
            this.pairs = new Dictionary<string, object>();
            this.pairs.Add("e", i);
            LocalDataManager.asyncDataUpdate("p", "e", this.pairs);
        }

        public void setBlockPost(int id) {
            LocalServer.instance.properties["p_b"] = id;
            this.pairs = new Dictionary<string, object>();
            this.pairs.Add("b", id);
            LocalDataManager.asyncDataUpdate("p", "b", this.pairs);
        }

        public int getLastLevel() {
            object post;
            if (!LocalServer.instance.properties.TryGetValue("p_c", out post)) {
                LocalServer.instance.properties["p_c"] = (JsonDataAdapter.hasOwnProperty(this.progressObject, "c") ? ((int)this.progressObject["c"]) : 0);
            }
            return int.Parse(LocalServer.instance.properties["p_c"].ToString());
        }

        /// <summary>
        /// When "bm" is absent, null is cached. TryGetValue then finds the key, so later calls
        /// return null without checking progressObject again until setBonusMap runs. getMap,
        /// getChiefHelp and getChest behave the same way.
        /// </summary>
        public JsonData getBonusMap() {
            object map;
            if (!LocalServer.instance.properties.TryGetValue("p_bm", out map)) {
                LocalServer.instance.properties["p_bm"] = (JsonDataAdapter.hasOwnProperty(this.progressObject, KEY_BONUS_MAP) ? this.progressObject[KEY_BONUS_MAP] : null);
            }
            return (JsonData)LocalServer.instance.properties["p_bm"];
        }

        public void setBonusMap(JsonData levels) {
            LocalServer.instance.properties["p_bm"] = levels;
            this.pairs = new Dictionary<string, object>();
            this.pairs.Add(KEY_BONUS_MAP, levels);
            LocalDataManager.asyncDataUpdate("p", KEY_BONUS_MAP, this.pairs);
        }

        public object getMap() {
            object map;
            if (!LocalServer.instance.properties.TryGetValue("p_m", out map)) {
                LocalServer.instance.properties["p_m"] = (JsonDataAdapter.hasOwnProperty(this.progressObject, "m") ? this.progressObject["m"] : null);
            }
            return LocalServer.instance.properties["p_m"];
        }

        public void setMap(JsonData map) {
            LocalServer.instance.properties["p_m"] = map;
            this.pairs = new Dictionary<string, object>();
            this.pairs.Add("m", map);
            LocalDataManager.asyncDataUpdate("p", "m", this.pairs);
        }

        public JsonData getChiefHelp() {
            object map;
            if (!LocalServer.instance.properties.TryGetValue("p_ch", out map)) {
                LocalServer.instance.properties["p_ch"] = (JsonDataAdapter.hasOwnProperty(this.progressObject, KEY_CHIEF_HELP) ? this.progressObject[KEY_CHIEF_HELP] : null);
            }
            return (JsonData)LocalServer.instance.properties["p_ch"];
        }

        public void setChiefHelp(JsonData map) {
            LocalServer.instance.properties["p_ch"] = map;
            this.pairs = new Dictionary<string, object>();
            this.pairs.Add(KEY_CHIEF_HELP, map);
            LocalDataManager.asyncDataUpdate("p", KEY_CHIEF_HELP, this.pairs);
        }

        public object getChest() {
            object map;
            if (!LocalServer.instance.properties.TryGetValue("p_ce", out map)) {
                LocalServer.instance.properties["p_ce"] = (JsonDataAdapter.hasOwnProperty(this.progressObject, KEY_CHEST) ? this.progressObject[KEY_CHEST] : null);
            }
            return LocalServer.instance.properties["p_ce"];
        }

        public void setChest(JsonData map) {
            LocalServer.instance.properties["p_ce"] = map;
            this.pairs = new Dictionary<string, object>();
            this.pairs.Add(KEY_CHEST, map);
            LocalDataManager.asyncDataUpdate("p", KEY_CHEST, this.pairs);
        }
        
        /// <summary>
        /// Does nothing, because every setter already queues its own update.
        /// </summary>
        public void save() {
            return;
        }

        /// <summary>
        /// The virtual members from here on are no-op defaults: setters ignore input, and getters
        /// return 0, false or null.
        /// </summary>
        public virtual void checkLevelOnBlock(int levelId) {
            return;
        }

        public virtual void setPassLevelStars(int stars) {
            return;
        }

        public virtual int getPassLevelStars() {
            return 0;
        }

        public virtual void setPassLevelStars() {
            return;
        }

        public virtual bool updateChiefshelp(int id = -1, int status = -1) {
            return false;
        }

        public virtual int calculateMapId() {
            return 0;
        }

        public virtual XmlNode updateMap(int levelId, int gold, bool statusLevelPass) {
            return null;
        }

        public virtual JsonData getChestDataFromList(int id = -1) {
            return null;
        }

        public virtual void createChest(int id, int stars) {
            return;
        }

        public virtual void updateBlockPost(int id) {
            return;
        }

        public virtual bool updateChest(int id, int status) {
            return false;
        }
    }
}
