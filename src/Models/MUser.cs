/*
 * Holds the signed-in player's client-side state: currency balances, energy, map and bonus-level
 * progress, tasks, offers, friend request lists and tournament data. `init` must run first: it
 * resolves the post and unlock tables from the container, then feeds the first server response
 * into `update`. `update` reads a response keyed by short codes, and each section touches only the
 * keys that are present. Most property setters report (field name, old value, new value) through
 * `OnChanged` via `WindowModelHelper.safeCall`, and the balance and energy setters also refresh
 * `TUpPanel`. Progress can later be reapplied from `TKitchen.Progress` objects or from the
 * "AI_KEY" player-prefs snapshot, and level, task and unlock methods change state in place.
 * `changeLanguage` reloads values that come from the game XML and rebuilds tasks from the cached
 * task data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using externalLib;
using kitchenLib;
using LitJson;
using mapLib;
using Security;
using Server;
using UnityEngine;
using Zenject;
using utils;
using Kitchen;

namespace Models {
    /// <summary>
    /// Acts as the observable user model: listeners get one `OnChanged` call per assigned property
    /// and one `USER_UPDATE` call at the end of each `update`.
    /// </summary>
    public class MUser : BaseUser, IMUser, Engine.IObservable {
        /// <summary>
        /// Event key raised with null old and new values once `update` has applied a whole server
        /// response.
        /// </summary>
        public const string USER_UPDATE = "userUpdated";

        /// <summary>
        /// Caps how many unrewarded tasks per map gain progress in one `updateTask` call.
        /// </summary>
        private const int ACTIVE_TASK_COUNT = 3;

        private readonly Xmls.GameXmlWrapper _gameXML;
        private readonly app.IGame _game;
        private readonly FakeOpeningItemUtil _fakeOpeningItemUtil;
        private readonly MMapFactory _mapFactory;
        private readonly DiContainer _container;
        private readonly Xmls.OffersXmlWrapper _offersXml;
        private readonly Xmls.SpecialOffersWrapper _specialOffersXml;
        private readonly Engine.Time.ITimersManager _timersManager;
        private readonly Engine.Time.ITime _time;

        private IPosts _posts;
        private IUnlocksAll _unlocksAll;

        /// <summary>
        /// Raw post counter: `update` overwrites it from progress "b", `openPost` increments it,
        /// and `postBlockLevel` looks up the entry at `_post + 1`.
        /// </summary>
        private int _post;
        /// <summary>
        /// Starts at -1 so that, before any unlock data is parsed, `unlockBlockLevel` reads table
        /// entry 0; `update` recomputes it from "ul" and `openUnlock` adds one.
        /// </summary>
        private int _unlock = -1;
        /// <summary>
        /// Node count of the "locations" XML, refreshed in `changeLanguage`; `maxOpenLevelId` uses
        /// it minus one as the highest index.
        /// </summary>
        private int _maxLevelCount;
        /// <summary>
        /// Entries carry a character id under "i" and a state under "s"; `getChiefHelpState` scans
        /// them.
        /// </summary>
        private JsonData[] _chiefHelpsState;
        private List<Task> _tasks;
        /// <summary>
        /// Raw task data kept so `changeLanguage` can rebuild `_tasks` without a new server
        /// response.
        /// </summary>
        private JsonData _currentTasksData;

        /// <summary>
        /// Whole active-offer object from the offers XML, replaced on each `update` where that
        /// object is non-null; `checkCurrentFBOffer` walks its keys.
        /// </summary>
        public JsonData allOffers = null;
        /// <summary>
        /// Filled in place from offer keys "1000", "1001" and "1002", in that order.
        /// </summary>
        private List<JsonData> _firstOffer = new List<JsonData>();

        public bool offerForStartLvl_unavailableAfterBuying = false;

        public JsonData _energySets;
        
        /// <summary>
        /// Chest entries with id "i", a "t" value and state "s"; state 2 is what `isChestReceived`
        /// treats as received.
        /// </summary>
        private List<JsonData> _progressChest;

        private List<BaseUser> _appFriends;
        private List<BaseUser> _noAppFriendsOnline;

        /// <summary>
        /// Returns the raw `_post` counter, with no table lookup.
        /// </summary>
        public int byePostCount() {
            return _post;
        }

        /// <summary>
        /// Set from the "tr" key of the user section in `update`.
        /// </summary>
        public int tournamentGameCounter {
            get;
            set;
        }

        /// <summary>
        /// Listener receiving (field name, old value, new value); every raise goes through
        /// `safeCall`.
        /// </summary>
        public System.Action<string, object, object> OnChanged {
            get;
            set;
        }

        #region Fields

        /// <summary>
        /// PlayerPrefs key behind `isPayer`; the flag persists locally rather than in the model.
        /// </summary>
        private const string USER_KEY_PAYER = "USER_KEY_PAYER";

        private bool _isPayer;

        /// <summary>
        /// Event key raised by `openUnlock` with true for both old and new.
        /// </summary>
        public const string field_openUnlock = "openUnlock";
        
        #region balance

        /// <summary>
        /// Doubles as the `OnChanged` key for gold and as a reward id matched in
        /// `onFlashVarsUpdateHandler`.
        /// </summary>
        private const string FIELD_GOLD = "gold";

        private int _gold;

        /// <summary>
        /// Used as the money event key, as a reward id in `onFlashVarsUpdateHandler` and as a task
        /// need type in `updateTask`.
        /// </summary>
        private const string field_money = "money";

        private int _money;

        public const string field_spentMoneyByLevel = "spentMoneyByLevel";

        private int _spentMoneyByLevel;

        private const string field_starKeys = "starKeys";

        private int _starKeys;

        #endregion

        #region energy

        /// <summary>
        /// Also the XML attribute name that `changeLanguage` reads into `energyAddTime`.
        /// </summary>
        private const string field_energyTime = "energyTime";

        private int _energyTime;

        private const string field_errorEnergyTime = "errorEnergyTime";

        private int _errorEnergyTime;

        private const string field_stopPEPack = "stopPEPack";

        private bool _stopPEPack;

        private const string field_maxEnergy = "maxEnergy";

        private int _maxEnergy;

        private const string field_energy = "energy";

        private int _energy;

        #endregion

        private const string field_hero = "hero";

        private uint _hero;

        private const string field_tutorialState = "tutorialState";

        private JsonData _tutorialState;

        private const string field_sendGift = "sendGift";

        private List<JsonData> _sendGift;

        public const string field_unlocksHelpers = "unlocksHelpers";

        private List<JsonData> _unlocksHelpers;

        public const string field_friendsWhoAreAskingForEnergy = "friendsWhoAreAskingForEnergy";

        private List<JsonData> _friendsWhoAreAskingForEnergy;

        public const string field_friendsWhoHaveHelpedMe = "friendsWhoHaveHelpedMe";

        private List<JsonData> _friendsWhoHaveHelpedMe;

        public const string field_friendsWhoHaveHelpedMePremium = "friendsWhoHaveHelpedMePremium";

        private List<JsonData> _friendsWhoHaveHelpedMePremium;

        private const string field_friendsWhomISentEnergyRequest = "friendsWhomISentEnergyRequest";

        private List<JsonData> _friendsWhomISentEnergyRequest;

        public const string field_friendsWhoAreAskingForPremium = "friendsWhoAreAskingForPremium";

        private List<JsonData> _friendsWhoAreAskingForPremium;

        /// <summary>
        /// Also the node name of the unlock table in the game XML, assigned in `changeLanguage`.
        /// </summary>
        private const string field_unlocks = "unlocks";

        private JsonData[] _unlocks;

        private const string field_unlimitedEnergyTime = "unlimitedEnergyTime";

        /// <summary>
        /// Seconds remaining, clamped at zero, computed in `update` from an absolute timestamp.
        /// </summary>
        private int _unlimitedEnergyTime;

        private const string field_regTime = "regTime";

        private long _regTime;

        private const string field_vipStatusInfo = "vipStatusInfo";

        private JsonData _vipStatusInfo;

        private const string field_needShowBDWin = "needShowBDWin";

        private int _needShowBDWin;

        private const string field_serverBirthDay = "serverBirthDay";

        private string _serverBirthDay;

        private const string field_needSendName = "needSendName";

        private bool _needSendName;

        private const string field_heartBlastTournament = "heartBlastTournament";

        private int _heartBlastTournament;

        private const string field_bankFactorTime = "bankFactorTime";

        private int _bankFactorTime;

        /// <summary>
        /// Key raised by `updateMessages` so listeners recount the message lists.
        /// </summary>
        public const string field_updateMessagesCount = "updateMessagesCount";

        public Kitchen.LotteryModel lotteryModel {
            get; 
            set;
        }

        public Kitchen.BankNPayOfferModel nPayOfferModel {
            get;
            set;
        }

        public float bankFactor {
            get;
            set;
        }

        public utils.TimerUpdateHelper bankTimer {
            get;
            set;
        }

        /// <summary>
        /// Timer callback for the bank factor: it writes the backing field directly, so it does not
        /// re-enter the `bankFactorTime` setter and restart the timer, and it drops the factor back
        /// to 1 once the count reaches 0.
        /// </summary>
        private void bankStartCallback(int seconds) {
            _bankFactorTime = seconds;
            if (_bankFactorTime == 0) {
                bankFactor = 1;
            }
        }

        /// <summary>
        /// Set at the end of each `update` from the "bn" list of the next benefit data, or an empty
        /// `JsonData` when that list is empty.
        /// </summary>
        public JsonData offerBuyAgain { 
            get; 
            set; 
        }
        
        /// <summary>
        /// Kept in PlayerPrefs with a default of 1, so it reads as true until
        /// `onFlashVarsUpdateHandler` grants the reward and stores 0.
        /// </summary>
        public bool isFbRewardCanBeReceived
        {
            get { return Server.PlayerPrefsModifyHelper.GetInt("KEY_FB_REWARD_CAN_BE_RECEIVED", 1) != 0; }
            private set { Server.PlayerPrefsModifyHelper.SetInt("KEY_FB_REWARD_CAN_BE_RECEIVED", value ? 1 : 0); }
        }

        /// <summary>
        /// Linear scan; an id counts as received only when its entry also has state 2.
        /// </summary>
        public bool isChestReceived(int id) {
            for (int i = 0; i < _progressChest.Count; i++) {
                var ch = _progressChest[i];
                if ((int)ch["i"] == id && (int)ch["s"] == 2) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Marks an existing entry as state 2, or appends a new entry with "t" 0 and "s" 2; the
        /// chest icon is refreshed for `currentLevelId` on both paths.
        /// </summary>
        public void setChestReceived(int id) {
            for (var i = 0; i < _progressChest.Count; i++) {
                var ch = _progressChest[i];
                if ((int)ch["i"] == id) {
                    ch["s"] = 2;
                    TChestIcon.instance.updateState(currentLevelId);
                    return;
                }
            }
            var data = new JsonData();
            data.SetJsonType(JsonType.Object);
            data["i"] = new JsonData(id);
            data["t"] = new JsonData(0);
            data["s"] = new JsonData(2);
            _progressChest.Add(data);
            TChestIcon.instance.updateState(currentLevelId);
        }

        /// <summary>
        /// Raises the messages key with null old and new values; `countMessages` gives listeners
        /// the new total.
        /// </summary>
        public void updateMessages() {
            Engine.WindowModelHelper.safeCall(OnChanged, field_updateMessagesCount, null, null);
        }

        /// <summary>
        /// Sums "s" over an inclusive index range, skipping indexes past the end of the progress
        /// list and null entries; with three entries holding 2, 3 and 1, `getStars(1, 5)` returns 3
        /// + 1 = 4.
        /// </summary>
        public int getStars(int startLevel, int finishLevel) {
            var res = 0;
            for (var i = startLevel; i <= finishLevel; i++) {
                if (i < _mapProgres.Count) {
                    var data = _mapProgres[i];
                    if (data != null) {
                        res += (int)data["s"];
                    }
                }
            }
            return res;
        }

        /* ***********************
         * Map
         */

        private const string field_level = "level";

        private int _level;

        private const string field_currentLevelId = "currentLevelId";

        private int _currentLevelId;

        public int level {
            get { return _level; }
            // The lottery model gets the new level before listeners are told of the change.
            set {
                var old = _level;
                _level = value;
                if (lotteryModel != null) {
                    lotteryModel.updateActiveState(value);
                }
                Engine.WindowModelHelper.safeCall(OnChanged, field_level, old, _level);
            }
        }

        public int genderInt {
            get {
                // Maps "male" to 0 and "female" to 1; any other value, null included, gives -1.
                return (gender == "male") ? 0 : (gender=="female") ? 1 : -1;
            }
        }

        /// <summary>
        /// Written by `update` from progress "c" after the level cap is applied.
        /// </summary>
        public int currentLevelId{
            get { return _currentLevelId; }
            set {
                var old = _currentLevelId;
                _currentLevelId = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_currentLevelId, old, _currentLevelId);
            }
        }

        private const string field_completeTask = "completeTask";

        private List<Task> _completeTask;

        public const string field_gifts = "gifts";

        private List<JsonData> _gifts;

        public const string field_notifyMessages = "notifyMessages";

        private List<JsonData> _notifyMessages;

        public const string field_unlocksAskers = "unlocksAskers";

        private List<JsonData> _unlocksAskers;

        private const string field_viralQuestInfo = "viralQuestInfo";

        private JsonData _viralQuestInfo = new JsonData();

        #endregion

        public List<Task> completeTask {
            get { return _completeTask; }
            // `updateTask` recomputes this list in full and assigns it here.
            set {
                var old = _completeTask;
                _completeTask = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_completeTask, old, _completeTask);
            }
        }

        public List<JsonData> gifts {
            get { return _gifts; }
            set {
                var old = _gifts;
                _gifts = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_gifts, old, _gifts);
            }
        }

        public List<JsonData> notifyMessages {
            get { return _notifyMessages; }
            set {
                var old = _notifyMessages;
                _notifyMessages = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_notifyMessages, old, _notifyMessages);
            }
        }

        public List<JsonData> unlocksAskers {
            get { return _unlocksAskers; }
            set {
                var old = _unlocksAskers;
                _unlocksAskers = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_unlocksAskers, old, _unlocksAskers);
            }
        }

        public JsonData viralQuestInfo {
            get { return _viralQuestInfo; }
            set {
                var old = _viralQuestInfo;
                _viralQuestInfo = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_viralQuestInfo, old, _viralQuestInfo);
            }
        }

        public MUser(Xmls.GameXmlWrapper gameXml, app.IGame game, Engine.ILog log
                     , FakeOpeningItemUtil fakeOpeningItemUtil, MMapFactory mapFactory, DiContainer container
                     , Xmls.OffersXmlWrapper offersXml, Xmls.PaymentsXmlWrapper paymentsXml
                     , Xmls.SpecialOffersWrapper specialOffersXml, Engine.Time.ITimersManager timersManager, Engine.Time.ITime time)
            : base(log) {
            // Only stores dependencies and builds the lottery, pay-offer and bank-timer helpers;
            // `_posts` and `_unlocksAll` stay null until `init` resolves them.
            _gameXML = gameXml;
            _game = game;
            _fakeOpeningItemUtil = fakeOpeningItemUtil;
            _mapFactory = mapFactory;
            _container = container;
            _offersXml = offersXml;
            _specialOffersXml = specialOffersXml;
            _time = time;
            _timersManager = timersManager;
            lotteryModel = new Kitchen.LotteryModel(_timersManager);
            nPayOfferModel = new Kitchen.BankNPayOfferModel();
            bankTimer = new utils.TimerUpdateHelper(_timersManager);
        }

        /// <summary>
        /// Returns the same list instance every time; `update` clears and refills it in place, so
        /// callers holding it see the new contents.
        /// </summary>
        public List<JsonData> firstOffer {
            get {
                return _firstOffer;
            }
        }
        /// <summary>
        /// `init` starts it as an empty JSON object; `update` then overwrites it with offers
        /// "1003", "1005", "1006", "1007" and "1009" in that order, so when several exist the last
        /// one present wins.
        /// </summary>
        public JsonData secondOffer { get; private set; }
        public JsonData beginnersKitOffer { get; set; }
        public JsonData goodBeginnerSetOffer { get; set; }
        public JsonData superBeginnerSetOffer { get; set; }
        /// <summary>
        /// Set from "fe" in `update`.
        /// </summary>
        public bool openFirstOffer { get; private set; }
        public bool openForPayers { get; private set; }
        /// <summary>
        /// Set from offer "1010" when that offer is in the active list.
        /// </summary>
        public JsonData offerAfterLose { get; private set; }
        
        /// <summary>
        /// Taken from offer "1004" only while the PlayerPrefs key "1004" still reads 0.
        /// </summary>
        public JsonData startLvlOffer { get; set; }
        public List<JsonData> listOfferFB { get; set; }
        /// <summary>
        /// Numeric offer key from "ofl"/"s"; `checkCurrentFBOffer` compares offer keys against it.
        /// </summary>
        public int activeOfferFB { get; set; }

        public bool showUpdateWin { get; private set; }

        public JsonData energySets {
            get {
                return _energySets;
            }
            set{
                _energySets = value;
            }
        }

        public List<JsonData> friendsWhomISentPremiumRequest { get; set; }

        /// <summary>
        /// Set from "a"/"d" in `update`.
        /// </summary>
        public int premiumRequestCount { get; private set; }
        public int maxAskPremiumItems { get; set; }
        public int currentAskPremiumItems { get; set; }
        /// <summary>
        /// Derived as `maxAskPremiumItems` minus `currentAskPremiumItems` when "a" is parsed.
        /// </summary>
        public int haveAsksPremiumItems { get; set; }
        public JsonData activeActionsList { get; set; }
        public JsonData offerAfterLoseActive { get; set; }
        /// <summary>
        /// Raw "bo" data; `isOneTimeOfferActive` enumerates it as a list of ids.
        /// </summary>
        public JsonData inActiveOffers { get; set; }

        public int secondsToUpdate { get; set; }
        public JsonData[] appPlayersTourney { get; set; }
        public JsonData appUserTourney { get; set; }

        /// <summary>
        /// Returns false when the id appears in `inActiveOffers`; "1015" and "1016" count as one
        /// group, so if either is inactive both report false. With no list, every id reads as
        /// active.
        /// </summary>
        public bool isOneTimeOfferActive(string offerId){

            if (inActiveOffers != null) {
                foreach (var offer in inActiveOffers) {
                    if(offerId == "1015" || offerId == "1016"){
                        if(offer.ToString() == "1015" || offer.ToString() == "1016"){
                            return false;
                        }
                    }else{
                        if(offer.ToString() == offerId){
                            return false;
                        }
                    }                
                }
            }

            return true;
        }

        /// <summary>
        /// Filled by `changeLanguage` from the maps XML attribute that shares the energy-time field
        /// name.
        /// </summary>
        public int energyAddTime { get; set; }

        public List<BaseUser> appFriends {
            get {
                return _appFriends;
            }
            set {
                _appFriends = value;
            }
        }

        public List<BaseUser> noAppFriendsOnline {
            get {
                return _noAppFriendsOnline;
            }
            set {
                _noAppFriendsOnline = value;
            }
        }

        public int unlockCount {
            get {
                return _unlock;
            }
        }

        /// <summary>
        /// The open limit is the lowest of four caps; with unlock block 40, post block 60, level 35
        /// and 300 locations this gives min(40, 60, 35, 299) = 35. A block with no next table entry
        /// returns `Int32.MaxValue` and so never limits.
        /// </summary>
        public int maxOpenLevelId {
            get { return Mathf.Min(unlockBlockLevel, postBlockLevel, level, maxLevelCount - 1); }
        }

        public int postBlockLevel {
            get {
                // Needs `_posts` resolved by `init`; reads the "level" attribute of the next post
                // after the current counter.
                return _post + 1 < _posts.xmlPostCount
                       ? _posts.getPostXml(_post + 1)
                               .attrAsInt(field_level)
                       : Int32.MaxValue;
            }
        }

        public int unlockBlockLevel {
            get {
                // Same pattern over the unlock table, using the entry after `_unlock`.
                return _unlock + 1 < _unlocksAll.xmlUnlocksCount
                       ? _unlocksAll.getUnlockXml(_unlock + 1)
                                    .attrAsInt(field_level)
                       : Int32.MaxValue;
            }
        }

        /// <summary>
        /// Lets callers recompute the unlock counter from an unlock array, as `update` does for
        /// "ul".
        /// </summary>
        public void unlockCountSet(JsonData[] value) {
            MUserParsingHelper.unlockCountSet(value, out _unlock);
        }

        public int maxLevelCount {
            get {
                return _maxLevelCount;
            }
        }

        public MMap map { get; set; }

        public MItems items { get; private set; }

        public List<Task> tasks {
            get {
                return _tasks;
            }
        }

        public JsonData actions { get; private set; }

        public JsonData dailyBonusData { get; private set; }
        
        /// <summary>
        /// Opens new bonus level.
        /// </summary>
        /// <param name="id">Location id.</param>
        public JsonData openBonusLevel(int id) {
            // The "t" value is the current server time plus the location's "activedTime"
            // attribute, and any existing entry for this id is replaced with fresh zeroed "g" and
            // "s".
            var bonusLevelData = new JsonData();
            bonusLevelData.SetJsonType(JsonType.Object);
            bonusLevelData["g"] = 0;
            bonusLevelData["s"] = 0;
            var location = app.Game.instance.getLocation(id.ToString());
            bonusLevelData["t"] = app.Game.instance.serverTime + location.attrAsInt("activedTime");
            _bonusLevels[id] = bonusLevelData;
            return bonusLevelData;
        }

        public int countMessages {
            get {
                // Totals the eight message and request lists and caps the result at 100; for
                // example, 70 gifts plus 40 asks report 100.
                int result = gifts.Count
                            + unlocksAskers.Count
                            + unlocksHelpers.Count
                            + friendsWhoAreAskingForEnergy.Count
                            + friendsWhoHaveHelpedMe.Count
                            + friendsWhoAreAskingForPremium.Count
                            + friendsWhoHaveHelpedMePremium.Count
                            + notifyMessages.Count;

                result = result > 100 ? 100 : result;

                return result;
            }
        }

        public void openUnlock() {
            // Increment first, so listeners of the unlock key already see the new counter.
            _unlock++;
            Engine.WindowModelHelper.safeCall(OnChanged, field_openUnlock, true, true);
            // Each pending helper id is cleared from local storage and taken before the helper
            // list is emptied and the message count is re-raised.
            for (int i = 0;i < unlocksHelpers.Count;i ++){
                updateLocalData((string)unlocksHelpers[i]);
            }
            unlocksHelpers.Clear();
            updateMessages();

            // When a cookbook reward is pending, the cookbook refresh is deferred to its
            // reward-shown event; otherwise it refreshes at once with the navigator's maximum map.
            if(app.Game.instance.CookBook.checkForReward())
            {
                app.Game.instance.CookBook.ShowReward();
                app.Game.instance.CookBook.OnRewardShow += () => {
                    app.Game.instance.CookBook.updateData(_container.Resolve<TMapNavigator>().maxMap);
                };
            }else
            {
                app.Game.instance.CookBook.updateData(_container.Resolve<TMapNavigator>().maxMap);
            }
        }

        public void updateLocalData(string messageId){
            // Reads the locally stored "ua" list under "u", forcing array type so an empty or
            // object value can still be converted.
            var messages = (JsonData)LocalDataManager.getDataByKey("u", "ua");
            messages.SetJsonType(JsonType.Array);
            var ar = JsonDataAdapter.toArray(messages);
            var tmpMsg = ar.ToList();

            // Only rewrites storage when the id is present, storing the remaining ids
            // asynchronously as a new array.
            if(tmpMsg.Count > 0 && tmpMsg.Contains(messageId)) {
                tmpMsg.Remove(messageId);
                var dt = new Dictionary<string, object> ();
                var jst = new JsonData();
                jst.SetJsonType(JsonType.Array);
                for(var i = 0; i < tmpMsg.Count; i ++){
                    jst.Add(tmpMsg[i]);
                }
                dt.Add("ua", jst); 
                LocalDataManager.asyncDataUpdate ("u", "ua", dt);
            }

            // This runs whether or not the id was in storage, and `long.Parse` requires
            // `messageId` to be a numeric string.
            var sz = new SUnlockLocation();
            sz.take(long.Parse(messageId));
        }

        public void openPost() {
            // Stores the current level as the zone controller's jump target before map locations
            // are refreshed.
            _post++;
            TPlayerZonesController.goToLevel = level;
            app.Game.instance.updateMapsLocations(false);
        }

        /// <summary>
        /// Builds at most four entries: up to three friends with a positive score, sorted by their
        /// level field descending. If the user has a score, the third friend is dropped and a self
        /// entry with level + 1 is added. A random app friend with score 0 is then appended
        /// whenever the friend list is non-empty.
        /// </summary>
        public List<FriendListData> getFriendsDataForChallenge(string levelID) {
            var currentFr = new List<FriendListData>();
            if (appFriends != null && appFriends.Count > 0) {
                foreach (var friend in appFriends) {
                    if (friend.getLocationScore(levelID) > 0) {
                        currentFr.Add(toFriendListData(friend, levelID));
                    }
                }
            }

            currentFr = currentFr.OrderByDescending(x => x.level).ToList();
            if (currentFr.Count > 3) {
                currentFr.RemoveRange(3, currentFr.Count - 3);
            }

            if (getLocationScore(levelID) > 0) {
                if (currentFr.Count > 2) {
                    currentFr.RemoveRange(2, 1);
                }

                var fr = new FriendListData();
                fr.level = level + 1;
                fr.iconUrl = bigImageUrl;
                fr.score = app.Game.instance.user.getLocationScore(levelID);
                fr.gender = gender;

                currentFr.Add(fr);
            }

            if (app.Game.instance.user.appFriends != null && app.Game.instance.user.appFriends.Count > 0) {
                var randFriend = appFriends.ToList();
                currentFr.Add(toFriendListData(randFriend[UnityEngine.Random.Range(0, randFriend.Count)], levelID, true));
            }

            return currentFr;
        }

        /// <summary>
        /// With `forChallenge` the score is zeroed instead of read from the friend's location
        /// score.
        /// </summary>
        private FriendListData toFriendListData(BaseUser userData, string levelID, bool forChallenge = false) {
            return new FriendListData {
                iconUrl = userData.bigImageUrl,
                gender = userData.gender,
                name = userData.firstname + " " + userData.lastname,
                id = userData.uid,
                score = forChallenge ? 0 : userData.getLocationScore(levelID)
            };
        }
        /* ***********************
         * Asessors
         */
        
        #region balance
        public int gold {
            get { return _gold; }
            // The panel check relies on the Unity object truth test, so a missing or destroyed
            // panel skips the text refresh.
            set {
                var old = _gold;
                _gold = value;
                Engine.WindowModelHelper.safeCall(OnChanged, FIELD_GOLD, old, _gold);
                if (TUpPanel.instance) {
                    TUpPanel.instance.updateTexts();
                }
            }
        }

        public int money {
            get { return _money; }
            set {
                var old = _money;
                _money = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_money, old, _money);
                if (TUpPanel.instance) {
                    TUpPanel.instance.updateTexts();
                }
            }
        }

        public bool isPayer {
            // Backed by PlayerPrefs through the helper, defaulting to false when the key is
            // absent.
            get { return Server.PlayerPrefsModifyHelper.GetInt(USER_KEY_PAYER, 0) != 0; }
            set {
                Server.PlayerPrefsModifyHelper.SetInt(USER_KEY_PAYER, value ? 1 : 0);
            }
        }

        public int spentMoneyByLevel {
            get { return _spentMoneyByLevel; }
            set {
                // Unlike the other setters, this one stays silent when the value does not change.
                if (_spentMoneyByLevel != value) {
                    var old = _spentMoneyByLevel;
                    _spentMoneyByLevel = value;
                    Engine.WindowModelHelper.safeCall(OnChanged, field_spentMoneyByLevel, old, _spentMoneyByLevel);
                }
            }
        }

        public int starKeys {
            get { return _starKeys; }
            set {
                var old = _starKeys;
                _starKeys = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_starKeys, old, _starKeys);
                if (TUpPanel.instance) {
                    TUpPanel.instance.updateTexts();
                }
            }
        }
        #endregion

        #region energy
        /// <summary>
        /// Set in `update` by parsing "et" as text, so either a string or a number is accepted.
        /// </summary>
        public int energyTime  {
            get { return _energyTime; }
            set {
                var old = _energyTime;
                _energyTime = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_energyTime, old, _energyTime);
            }
        }
            
        public int errorEnergyTime {
            get { return _errorEnergyTime; }
            set {
                var old = _errorEnergyTime;
                _errorEnergyTime = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_errorEnergyTime, old, _errorEnergyTime);
            }
        }

        public bool stopPEPack {
            get { return _stopPEPack; }
            set {
                var old = _stopPEPack;
                _stopPEPack = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_stopPEPack, old, _stopPEPack);
            }
        }

        public int maxEnergy {
            get { return _maxEnergy; }
            set {
                var old = _maxEnergy;
                _maxEnergy = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_maxEnergy, old, _maxEnergy);
            }
        }

        public int energy {
            get { return _energy; }
            set {
                var old = _energy;
                _energy = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_energy, old, _energy);
                if(TUpPanel.instance) {
                    TUpPanel.instance.updateTexts();
                }
            }
        }
        #endregion

        public uint hero {
            get { return _hero; }
            set {
                var old = _hero;
                _hero = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_hero, old, _hero);
            }
        }

        public JsonData tutorialState {
            get { return _tutorialState; }
            set {
                var old = _tutorialState;
                _tutorialState = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_tutorialState, old, _tutorialState);
            }
        }

        public List<JsonData> sendGift {
            get { return _sendGift; }
            set {
                var old = _sendGift;
                _sendGift = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_sendGift, old, _sendGift);
            }
        }

        public List<JsonData> unlocksHelpers {
            get { return _unlocksHelpers; }
            set {
                var old = _unlocksHelpers;
                _unlocksHelpers = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_unlocksHelpers, old, _unlocksHelpers);
            }
        }

        public List<JsonData> friendsWhoAreAskingForEnergy {
            get { return _friendsWhoAreAskingForEnergy; }
            set {
                var old = _friendsWhoAreAskingForEnergy;
                _friendsWhoAreAskingForEnergy = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_friendsWhoAreAskingForEnergy, old, _friendsWhoAreAskingForEnergy);
            }
        }

        public List<JsonData> friendsWhoHaveHelpedMe {
            get { return _friendsWhoHaveHelpedMe; }
            set {
                var old = _friendsWhoHaveHelpedMe;
                _friendsWhoHaveHelpedMe = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_friendsWhoHaveHelpedMe, old, _friendsWhoHaveHelpedMe);
            }
        }

        public List<JsonData> friendsWhoHaveHelpedMePremium {
            get { return _friendsWhoHaveHelpedMePremium; }
            set {
                var old = _friendsWhoHaveHelpedMePremium;
                _friendsWhoHaveHelpedMePremium = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_friendsWhoHaveHelpedMePremium, old, _friendsWhoHaveHelpedMePremium);
            }
        }

        public List<JsonData> friendsWhomISentEnergyRequest {
            get { return _friendsWhomISentEnergyRequest; }
            set {
                var old = _friendsWhomISentEnergyRequest;
                _friendsWhomISentEnergyRequest = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_friendsWhomISentEnergyRequest, old, _friendsWhomISentEnergyRequest);
            }
        }

        public List<JsonData> friendsWhoAreAskingForPremium {
            get { return _friendsWhoAreAskingForPremium; }
            set {
                var old = _friendsWhoAreAskingForPremium;
                _friendsWhoAreAskingForPremium = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_friendsWhoAreAskingForPremium, old, _friendsWhoAreAskingForPremium);
            }
        }

        /// <summary>
        /// `update` assigns this only from an array, replacing a non-array "ul" with an empty array
        /// first.
        /// </summary>
        public JsonData[] unlocks {
            get { return _unlocks; }
            set {
                var old = _unlocks;
                _unlocks = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_unlocks, old, _unlocks);
            }
        }

        public int unlimitedEnergyTime {
            get { return _unlimitedEnergyTime; }
            set {
                var old = _unlimitedEnergyTime;
                _unlimitedEnergyTime = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_unlimitedEnergyTime, old, _unlimitedEnergyTime);
            }
        }

        public long regTime {
            get { return _regTime; }
            set {
                var old = _regTime;
                _regTime = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_regTime, old, _regTime);
            }
        }

        public JsonData vipStatusInfo {
            get { return _vipStatusInfo; }
            set {
                var old = _vipStatusInfo;
                _vipStatusInfo = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_vipStatusInfo, old, _vipStatusInfo);
            }
        }

        public int needShowBDWin {
            get { return _needShowBDWin; }
            set {
                var old = _needShowBDWin;
                _needShowBDWin = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_needShowBDWin, old, _needShowBDWin);
            }
        }

        public string serverBirthDay {
            get { return _serverBirthDay; }
            set {
                var old = _serverBirthDay;
                _serverBirthDay = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_serverBirthDay, old, _serverBirthDay);
            }
        }

        public bool needSendName {
            get { return _needSendName; }
            set {
                var old = _needSendName;
                _needSendName = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_needSendName, old, _needSendName);
            }
        }

        /// <summary>
        /// No code shown here writes this property.
        /// </summary>
        public int heartBlastTournament {
            get { return _heartBlastTournament; }
            set {
                var old = _heartBlastTournament;
                _heartBlastTournament = value;
                Engine.WindowModelHelper.safeCall(OnChanged, field_heartBlastTournament, old, _heartBlastTournament);
            }
        }

        public int bankFactorTime {
            get { return _bankFactorTime; }
            // A positive value (re)starts the bank timer with `bankStartCallback`; zero or below
            // destroys the timer and resets the factor to 1 before listeners are told.
            set {
                var old = _bankFactorTime;
                _bankFactorTime = value;
                if (_bankFactorTime > 0) {
                    if (bankTimer != null) {
                        bankTimer.startTimer(_bankFactorTime, bankStartCallback);
                    }
                } else {
                    if (bankTimer != null) {
                        bankTimer.destroyCl();
                    }
                    bankFactor = 1;
                }
                Engine.WindowModelHelper.safeCall(OnChanged, field_bankFactorTime, old, _bankFactorTime);
            }
        }

        /// <summary>
        /// Linear search by uid; returns null when the list is unset or has no match.
        /// </summary>
        public BaseUser getAppFriend(string id){
          

            if (appFriends != null) {
                for (var i = 0; i < appFriends.Count; i++) {
                    if (appFriends[i].uid == id) {
                        return appFriends[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a single-entry map from popup type to its data for the offer whose numeric key
        /// equals `activeOfferFB`, or null when none matches; key "1000" maps to `FirstOfferPopup`
        /// with the `firstOffer` list. `Convert.ToInt32` requires every offer key to be numeric.
        /// </summary>
        public Dictionary<Type, object> checkCurrentFBOffer(){

            foreach (var item in allOffers) {
                var itm = (KeyValuePair<string,JsonData>)item;
                var key = Convert.ToInt32(itm.Key);

                if(key == activeOfferFB){
                    
                    if(itm.Key == "1000"){
                        return new Dictionary<Type, object> { { typeof(FirstOfferPopup), app.Game.instance.user.firstOffer } };
                    }
                    return new Dictionary<Type, object> { { typeof(TOfferAfterBank), allOffers[itm.Key] } };
                }
            }

            return null;
        } 

        public void init(JsonData result) {
            // The tables must be resolved before `changeLanguage`, which assigns their XML.
            _posts = _container.Resolve<IPosts>();
            _unlocksAll = _container.Resolve<IUnlocksAll>();
            secondOffer = new JsonData();
            secondOffer.SetJsonType(JsonType.Object);
            // `update` runs before `changeLanguage`, so the tasks it parses are rebuilt once more
            // from `_currentTasksData`.
            update(result);
            changeLanguage();
            // Unsubscribing before subscribing keeps repeated `init` calls from attaching the
            // handlers twice.
            app.Game.instance.OnChanged -= onFlashVarsUpdateHandler;
            app.Game.instance.OnChanged += onFlashVarsUpdateHandler;
            SyncProgressManager.onProgressUiUpdate -= onProgressUiUpdate;
            SyncProgressManager.onProgressUiUpdate += onProgressUiUpdate;
        }

        /// <summary>
        /// Only the `WithoutUi` update type reloads items from local storage; other types are
        /// ignored.
        /// </summary>
        private void onProgressUiUpdate(ProgressUpdateType type) {
            switch (type) {
                case ProgressUpdateType.WithoutUi: {
                    updateItemsProgress();
                    break;
                }
            }
        }

        public void updateViralQuestProgress() {

            // Replaces the quest info only when local data exists under "vq".
            var localData = (JsonData)LocalDataManager.getDataByKey(string.Empty, "vq");

            if (localData != null) {
                viralQuestInfo = localData;
            }
        }

        public void updateChestProgress() {
            
            // Reads the cached response in the "AI_KEY" prefs entry and takes chest progress from
            // "response"/"p"/"ce" when that key exists.
            var localData = Json.ToObject(LocalDataManager.getPrefsData("AI_KEY"));

            if (JsonDataAdapter.hasOwnProperty(localData["response"]["p"], "ce")) {
                _progressChest = new List<JsonData>(JsonDataAdapter.toArray(localData["response"]["p"]["ce"]));
            }
        }

        public void updateTasksProgress() {
            
            var localData = Json.ToObject(LocalDataManager.getPrefsData("AI_KEY"));

           
            // Rebuilds tasks from the cached "t" data, which also refreshes `completeTask` and the
            // task button.
            if (JsonDataAdapter.hasOwnProperty(localData["response"], "t")) {
                initializationTask(localData["response"]["t"]);
            }
        }
        public void updateItemsProgress() {

            var localData = Json.ToObject(LocalDataManager.getPrefsData("AI_KEY"));

            if (JsonDataAdapter.hasOwnProperty(localData["response"], "i")) {
                // Items are rebuilt as a new `MItems`, replacing the previous instance.
                items = new MItems(localData["response"]["i"], _gameXML);
            }
        }

        public void update(JsonData serverObj) {
            // A null response changes nothing and raises no event.
            if (serverObj == null) {
                return;
            }
            #region user2
            if (serverObj.hasOwnProperty("u")) {
                var user = serverObj["u"];

                if (user.hasOwnProperty("g")) {
                    // A "-" is stripped; an all-digit result is parsed directly, otherwise the
                    // text is decrypted first. For example, "-150" becomes 150.
                    var goldStr = user["g"].ToString().Replace("-", string.Empty);
                    gold = goldStr.All(char.IsDigit) ? int.Parse(goldStr) : int.Parse(SecureData.DecryptRijndael(goldStr));
                }
                if (user.hasOwnProperty("m")) {
                    var moneyStr = user["m"].ToString().Replace("-", string.Empty);
                    money = moneyStr.All(char.IsDigit) ? int.Parse(moneyStr) : int.Parse(SecureData.DecryptRijndael(moneyStr));
                }
                if (user.hasOwnProperty("k")) {

                    // Star keys, energy and the other scalar fields below are copied only when
                    // their key is present, so a partial response leaves the rest untouched.
                    starKeys = (int)user["k"];
                }
                if (user.hasOwnProperty("e")) {
                    energy = (int)user["e"];
                }
                if (user.hasOwnProperty("et")) {
                    energyTime = int.Parse(user["et"].ToString());
                }

                if (user.hasOwnProperty("ls")) {
                    errorEnergyTime = (int)user["ls"];
                }

                if (user.hasOwnProperty("bl")) {
                    stopPEPack = (bool)user["bl"];
                }

                if (user.hasOwnProperty("bo")) {
                    inActiveOffers = user["bo"];
                }

                if (user.hasOwnProperty("me")) {
                    maxEnergy = int.Parse(user["me"].ToString());
                }
                if (user.hasOwnProperty("h")) {
                  
                    hero = uint.Parse(user["h"].ToString());
                }
                if (user.hasOwnProperty("t")) {
                    
                    tutorialState = user["t"];
                }
                if (user.hasOwnProperty("sg")) {
                    
                    JsonData[] dt = JsonDataAdapter.toArray(user["sg"]);
                    sendGift = dt.ToList();
                }
                if (user.hasOwnProperty("ua")) {
                    var ua = user["ua"];
                    // Array type is forced before conversion, so a non-array "ua" still produces a
                    // list.
                    ua.SetJsonType(JsonType.Array);
                    unlocksHelpers = JsonDataAdapter.toArray(ua).ToList();
                }
                if (user.hasOwnProperty("ul")) {
                    var ul = user["ul"];
                    // A non-array "ul" is treated as no unlocks, and the unlock counter is
                    // recomputed from the result.
                    if (!ul.IsArray) {
                        ul = new JsonData();
                        ul.SetJsonType(JsonType.Array);
                    }
                    unlocks = JsonDataAdapter.toArray(ul);
                    MUserParsingHelper.unlockCountSet(unlocks , out _unlock);
                }
                if (user.hasOwnProperty("ie")) {
                    // "ie" is an absolute Unix timestamp turned into seconds left; with "ie" 1000
                    // and now 900 this gives 100, and any past time gives 0.
                    var val = (int)user["ie"] - _time.unixTimeStamp();
                    unlimitedEnergyTime = val >= 0 ? val : 0;
                }
                if (user.hasOwnProperty("rt")) {
                    regTime = JsonDataAdapter.toLong(user["rt"]);
                }
                if (user.hasOwnProperty("v")) {
                    vipStatusInfo = user["v"];
                }
                if (user.hasOwnProperty("x")) {
                    needShowBDWin = (int)user["x"];
                }
                if (user.hasOwnProperty("y")) {
                    serverBirthDay = (string)user["y"];
                }
                // Turns the flag on when "nn" or "ni" holds a value; this method never turns it
                // off.
                if ((user.hasOwnProperty("nn") && user["nn"] != null) || (user.hasOwnProperty("ni") && user["ni"] != null)) {
                    needSendName = true;
                }
                if (user.hasOwnProperty("tr")) {
                    
                    tournamentGameCounter = (int)user["tr"];
                }
            }
            #endregion
            #region parsing lottery
            if (serverObj.hasOwnProperty("l")) {
                lotteryModel.setData(serverObj["l"]);   
            }
            #endregion
            #region parsing offers
            if (serverObj.hasOwnProperty("bk")) {
                var updateTimeData = serverObj["bk"];
                // The factor is always taken from "c", but the timer starts only when it exceeds
                // 1; otherwise `bankFactorTime` keeps its previous value.
                bankFactor = float.Parse(updateTimeData["c"].ToString());
                if(bankFactor > 1){
                    bankFactorTime = Convert.ToInt32(updateTimeData["at"].ToString());
                }
            }
            // An absent "bp" section deactivates a currently active pay offer.
            if (serverObj.hasOwnProperty("bp")) {
                nPayOfferModel.updateData(serverObj["bp"]);
            } else {
                if (nPayOfferModel != null && nPayOfferModel.active()) {
                    nPayOfferModel.deactivate();
                }
            }
            #endregion
            #region parsing progress
            if (serverObj.hasOwnProperty("p")) {
                var progress = serverObj["p"];
                // Map progress is rebuilt from "m" rather than merged, and chest progress is
                // replaced only when "ce" holds data.
                _mapProgres.Clear();

                _mapProgres.AddRange(JsonDataAdapter.toArray(progress["m"]));
                if (JsonDataAdapter.hasOwnProperty(progress, "ce") && progress["ce"] != null) {
                    _progressChest = new List<JsonData>(JsonDataAdapter.toArray(progress["ce"]));
                }

                if (progress.hasOwnProperty("bm")) {
                    _bonusLevels = MUserParsingHelper.parseBonusLevels(progress["bm"]);
                }

                var data = JsonDataAdapter.hasOwnProperty(progress, "m") ? progress["m"] : null;
                
                // The map model is recreated from the raw progress before the level is applied.
                map = _mapFactory.Create(data);
				// The level is read from "c" and capped at 477; when capped, `level` is assigned
				// twice, so listeners see both the raw and the capped value.
				level = (int)progress["c"];
                if (level > 477) {
                    currentLevelId = level = 477;
                } else {
                    currentLevelId = level;
                }

                // The post counter is written directly, without a change event.
                _post = (int)progress["b"];

                if (progress.hasOwnProperty("ch")) {
                    _chiefHelpsState = JsonDataAdapter.toArray(progress["ch"]);
                }
            }
            #endregion
            // Items, tasks, gifts, actions, asks and daily bonus below each refresh only when
            // their key is present.
            if (serverObj.hasOwnProperty("i")) {
                items = new MItems(serverObj["i"], _gameXML);
            }

            if (serverObj.hasOwnProperty("t")) {
                initializationTask(serverObj["t"]);
            }
            if (serverObj.hasOwnProperty("g")) {
                gifts = JsonDataAdapter.toArray(serverObj["g"]).ToList();
            }
            if (serverObj.hasOwnProperty("d") && serverObj["d"].hasOwnProperty("a")) {
                actions = serverObj["d"]["a"];
            }

            if (serverObj.hasOwnProperty("ur")) {
                var ur = JsonDataAdapter.toArray(serverObj["ur"]);
                unlocksAskers = ur.ToList();
            }
            if (serverObj.hasOwnProperty("da")) {
                dailyBonusData = serverObj["da"];
            }
            if (serverObj.hasOwnProperty("fe")) {
                openFirstOffer = (bool) serverObj["fe"];
            }
            if (serverObj.hasOwnProperty("pa")) {
                openForPayers = (bool) serverObj["pa"];
            }

            // Offer data comes from the offers XML wrapper, not from the response, and is re-read
            // on every `update`.
            var activeActionsListOffer = _offersXml.getActiveActionsList();

            if(activeActionsListOffer != null){
                var objOf =  activeActionsListOffer;

                // firstOffer is cleared and refilled each time, so repeated updates do not add
                // the same offers again.
                firstOffer.Clear();
                if(objOf.hasOwnProperty("1000")){
                    firstOffer.Add(objOf["1000"]);
                }
                if(objOf.hasOwnProperty("1001")){
                    firstOffer.Add(objOf["1001"]);
                }
                if(objOf.hasOwnProperty("1002")){
                    firstOffer.Add(objOf["1002"]);
                }
                if(objOf.hasOwnProperty("1003")){
                    secondOffer = objOf["1003"];
                }
                if(objOf.hasOwnProperty("1005")){
                    secondOffer = objOf["1005"];
                }
                if(objOf.hasOwnProperty("1006")){
                    secondOffer = objOf["1006"];
                }
                if(objOf.hasOwnProperty("1007")){
                    secondOffer = objOf["1007"];
                }
                if(objOf.hasOwnProperty("1009")){
                    secondOffer = objOf["1009"];
                }
                // Beginner offers are cleared to null when their keys are absent.
                updateBeginnerOffer(objOf);

                if(objOf.hasOwnProperty("1010")){
                    offerAfterLose = objOf["1010"];
                }
                if(PlayerPrefsModifyHelper.GetInt("1004", 0) == 0 && objOf.hasOwnProperty("1004")){
                    startLvlOffer = objOf["1004"];
                    // Taking the start-level offer also makes it purchasable again.
                    StartLevelsOfferModel.unavailableAfterBuying = false;
                }
                // Social offer selection is read only while the active offer list exists.
                if(serverObj.hasOwnProperty("ofl")){

                    var offerFB = serverObj["ofl"];

                    if(offerFB.hasOwnProperty("s")){
                        activeOfferFB = (int)offerFB["s"];
                    }
                    if(offerFB.hasOwnProperty("l")){
                        listOfferFB = JsonDataAdapter.toArray(offerFB["l"]).ToList();
                    }
                }

                allOffers = objOf;
            }

            if(serverObj.hasOwnProperty("sm")){
                showUpdateWin = (bool)serverObj["sm"];
            }

            if(serverObj.hasOwnProperty("pm")){
                energySets = serverObj["pm"];
            }

            if(serverObj.hasOwnProperty("ap")){
                var ap = serverObj["ap"];

                // All three energy request lists are replaced together from "rh", "sh" and "rl".
                friendsWhomISentEnergyRequest = JsonDataAdapter.toArray(ap["rh"]).ToList();
                friendsWhoHaveHelpedMe = JsonDataAdapter.toArray(ap["sh"]).ToList();
                friendsWhoAreAskingForEnergy = JsonDataAdapter.toArray(ap["rl"]).ToList();
            }

            if(serverObj.hasOwnProperty("a")){
                
                var a = serverObj["a"];

                friendsWhomISentPremiumRequest = JsonDataAdapter.toArray(a["c"]).ToList();
                friendsWhoHaveHelpedMePremium = JsonDataAdapter.toArray(a["b"]).ToList();
                friendsWhoAreAskingForPremium = JsonDataAdapter.toArray(a["a"]).ToList();

                premiumRequestCount = (int)a["d"];
                maxAskPremiumItems = (int)a["mai"];
                currentAskPremiumItems = (int)a["ai"];
                // For example, "mai" 5 and "ai" 2 leave 3 asks available.
                haveAsksPremiumItems = maxAskPremiumItems - currentAskPremiumItems;
            }

            if(serverObj.hasOwnProperty("m")){
                notifyMessages = JsonDataAdapter.toArray(serverObj["m"]).ToList();
            }
            if (serverObj.hasOwnProperty("vq")) {
                viralQuestInfo = serverObj["vq"];
                checkMembership();
            }
            if (serverObj.hasOwnProperty("aa")) {
                var timersJd = serverObj["aa"];

                var temArr = new JsonData();
                temArr.SetJsonType(JsonType.Object);
                // Only actions whose "time" is still after the server time are kept, so "time"
                // 5000 against server time 4800 stays; an array or empty value yields an empty
                // object.
                if (!timersJd.IsArray && !string.IsNullOrEmpty(timersJd.ToString())) {
                    var keys = ((IDictionary) timersJd).Keys;

                    foreach (string key in keys) {
                        var action = timersJd[key];
                        if (JsonDataAdapter.hasOwnProperty(action, "time")) {
                            var ms = (int) action["time"] - app.Game.instance.serverTime;

                            if (ms > 0) {
                                temArr[key] = action;
                            }
                        }
                    }
                }

                activeActionsList = temArr;
                // The "1010" entry is copied without the expiry filter applied above.
                if (timersJd.IsObject && JsonDataAdapter.hasOwnProperty(timersJd, "1010")) {
                    offerAfterLoseActive = timersJd["1010"];
                }
            }

            if(serverObj.hasOwnProperty("su")){
                secondsToUpdate = (int)serverObj["su"];
            }

            if(serverObj.hasOwnProperty("to")){
                appPlayersTourney = JsonDataAdapter.toArray(serverObj["to"]);
            }

            if(serverObj.hasOwnProperty("uto")){
                appUserTourney = serverObj["uto"];
            }

            var  dataObj = _specialOffersXml.getNextBenefitData();

            // Always assigned, so a previous buy-again offer is cleared when "bn" is empty.
            offerBuyAgain = dataObj["bn"].Count > 0 ? dataObj["bn"] : new JsonData();

            // The opening-item helper sees the full response after the model has been updated.
            _fakeOpeningItemUtil.parse(serverObj);

            Engine.WindowModelHelper.safeCall(OnChanged, USER_UPDATE, null, null);
        }

        public void update(TKitchen.Progress progress) {
            // Serializes the progress object and parses it back, so it passes through the same key
            // handling as a server response.
            var progressJson = Json.ToJson(progress, false, false);
            var progressObj = Json.ToObject(progressJson);
            update(progressObj);
        }

        void onFlashVarsUpdateHandler(string type, object arg2, object arg3) {

            // Reacts only to "flashVarsUpdated" and only while the stored reward flag is still
            // set.
            if (type != "flashVarsUpdated") {
                return;
            }
            if (!isFbRewardCanBeReceived) {
                return;
            }
            // Uses the first "reward" child of the device first-login rewards and branches on its
            // "id" attribute.
            var firstLoginFBReward = ((XmlElement)app.Game.instance.gameXML["device"]["firstLogin"])["rewards"];
            var reward = firstLoginFBReward.getChildrenOfType("reward")[0];
            var rewardMoney = reward.attrAsInt("count");
            switch (reward.attrAsString("id")) {
                case field_money:
                    // Each branch raises the matching model value and mirrors the same count into
                    // the local server user.
                    money += reward.attrAsInt("count");
                    LocalServer.instance.user.addMoney(rewardMoney);
                    break;
                case FIELD_GOLD:
                    gold += reward.attrAsInt("count");
                    LocalServer.instance.user.addGold(rewardMoney);
                    break;
                case "30900":
                    starKeys += rewardMoney;
                    LocalServer.instance.user.addKeys(rewardMoney);
                    break;
                case "30999":
                    energy += reward.attrAsInt("count");
                    LocalServer.instance.user.addEnergy(rewardMoney);
                    break;
            }

            // Cleared even when the id matches no case, so the handler grants at most once until
            // PlayerPrefs is reset.
            isFbRewardCanBeReceived = false;
        }

        private void checkMembership() {
        }

        public void updateBeginnerOffer(JsonData objOf){

            // Copies the "ls" win level into the beginner-kit model when the offer carries it.
            if(objOf.hasOwnProperty("1008")){
                beginnersKitOffer = objOf["1008"];
                if(beginnersKitOffer.hasOwnProperty("ls")){
                    OfferBeginnersKitModel.levelWin = (int)beginnersKitOffer["ls"];
                }
            }else{
                beginnersKitOffer = null;
            }

            // A "1015" entry loads "1015" and "1016" together, and the "ls" of "1016" sets the
            // super set's win level.
            if(objOf.hasOwnProperty("1015")){
                goodBeginnerSetOffer = objOf["1015"];
                superBeginnerSetOffer = objOf["1016"];
                if(superBeginnerSetOffer.hasOwnProperty("ls")){
                    Kitchen.OfferBeginnerSuperModel.levelWin = (int)superBeginnerSetOffer["ls"];
                }
            }else{
                goodBeginnerSetOffer = null;
                superBeginnerSetOffer = null;
            }
         
        }

        #region tasks

        /// <summary>
        /// Null data is ignored and keeps the previous tasks; otherwise the data is cached for
        /// `changeLanguage` and parsed against the game XML.
        /// </summary>
        private void initializationTask(JsonData data) {
            if (data == null) {
                return;
            }

            _currentTasksData = data;
            _tasks = MUserParsingHelper.parseTasks(_currentTasksData, _gameXML);

            updateTask();
        }

        /// <summary>
        /// Returns the stored state for the character; without one it falls back on the level, so
        /// at level 10 a `levelID` of 5 gives 1 and a `levelID` of 12 gives 2.
        /// </summary>
        public int getChiefHelpState(int characterID, int levelID) {
            if (_chiefHelpsState != null) {
                for (int i = 0; i < _chiefHelpsState.Length; i++) {
                    if ((int)_chiefHelpsState[i]["i"] == characterID) {
                        return (int)_chiefHelpsState[i]["s"];
                    }
                }
            }
            
            return level > levelID ? 1 : 2;
        }
        
        /// <summary>
        /// Given progress, it adds the played result to the tasks of that map and records every
        /// task of the map as {"c": progress, "s": 1 if rewarded}. Only the first three unrewarded
        /// tasks gain progress: with one rewarded task and four open ones, the last open task gets
        /// nothing, but all five are reported.
        /// </summary>
        public string updateTask(TKitchen.Progress progress = null) {
            var dictionaryProgress = new Dictionary<string, object>();
            if (progress != null) {
                var mapId = progress.m;
                var taskProgress = new Dictionary<string, object>();
                dictionaryProgress[mapId + ""] = taskProgress;
                var tasksCount = 0;
                for (var i = 0; i < _tasks.Count; i++) {
                    var task = _tasks[i];
                    if (task.mapId == mapId) {
                        if (tasksCount < ACTIVE_TASK_COUNT && !task.isReceivedReward) {
                            // Money, "mans" and "tips" tasks read the matching progress totals;
                            // any other need type is looked up in the item counts and skipped when
                            // absent.
                            switch (task.needType) {
                                case field_money:
                                    task.progress += progress.g;
                                    break;
                                case "mans":
                                    task.progress += progress.c;
                                    break;
                                case "tips":
                                    task.progress += progress.t;
                                    break;
                                default:
                                    if (progress.i.ContainsKey(task.needType)) {
                                        task.progress += progress.i[task.needType];
                                    }
                                    break;
                            }
                            tasksCount++;
                        }
                        taskProgress[task.id + ""] = new Dictionary<string, object> {
                            { "c", task.progress },
                            { "s", task.isReceivedReward ? 1 : 0 }
                        };
                    }
                }
            }
            // Completed but unrewarded tasks are recollected across all maps, then assigned and
            // sent to the task button count.
            var completeTask = new List<Task>();
            for (var i = 0; i < _tasks.Count; i++) {
                var task = _tasks[i];
                if (!task.isReceivedReward && task.complete) {
                    completeTask.Add(task);
                }
            }
            this.completeTask = completeTask;
            _game.updateTaskButton(completeTask.Count);

            // Returns the progress map as JSON; without a progress argument this serializes the
            // empty dictionary.
            var dictionaryProgressJson = Json.ToJson(dictionaryProgress, false, false);
            return dictionaryProgressJson;
        }

        #endregion

        #region map

        public void updateLevel(MLocation location, int currentLevelGold, int currentLevelStars) {

            // The level moves on only when the frontier level was just played with at least one
            // star.
            if (location.code == level && currentLevelStars > 0) {
                level++;
            }

            // A code equal to the progress count means a first result on an unopened slot, which
            // is appended; otherwise the stored stars and gold keep whichever is higher, so stored
            // 2 stars with a new 3 become 3, while a new 1 leaves 2.
            if (location.code == _mapProgres.Count) {
                openNextLevel(currentLevelGold, currentLevelStars);
            } else {
                if ((int)_mapProgres[location.code]["s"] < currentLevelStars) {
                    _mapProgres[location.code]["s"] = currentLevelStars;
                    map.update(_mapProgres);
                }
                if ((int)_mapProgres[location.code]["g"] < currentLevelGold) {
                    _mapProgres[location.code]["g"] = currentLevelGold;
                    map.update(_mapProgres);
                }

            }
        }

        /// <summary>
        /// The defaults of -1 mean "open without a result": zeros are stored and the level goes up
        /// here. Callers that pass real values, such as `updateLevel`, handle the level themselves,
        /// so it is not raised twice.
        /// </summary>
        public void openNextLevel(int levelGold = -1, int levelStars = -1) {
            var data = new JsonData();
            data.SetJsonType(JsonType.Object);
            data["g"] = levelGold < 0 ? 0 : levelGold;
            data["s"] = levelStars < 0 ? 0 : levelStars;
            _mapProgres.Add(data);
            if(levelGold<0) {
                level++;
            }
            map.update(_mapProgres);
        }

        /// <summary>
        /// Updates bonus level.
        /// </summary>
        /// <param name="location">Location.</param>
        /// <param name="currentLevelGold">Current level gold.</param>
        /// <param name="currentLevelStars">Current level stars.</param>
        public void updateBonusLevel(MLocation location, int currentLevelGold, int currentLevelStars) {
            // Keeps the best gold and stars for the bonus level, and expects an entry already made
            // by `openBonusLevel` or parsed from "bm".
            if ((int)_bonusLevels[location.code]["g"] < currentLevelGold) {
                _bonusLevels[location.code]["g"] = currentLevelGold;
            }

            if ((int)_bonusLevels[location.code]["s"] < currentLevelStars) {
                _bonusLevels[location.code]["s"] = currentLevelStars;
            }
        }
        #endregion

        public Task getTask(int taskId) {
            // Returns the first task with the id; it needs `_tasks` to have been parsed.
            return _tasks.Find(x => x.id == taskId);
        }

        /// <summary>
        /// Gets the bonus level data.
        /// </summary>
        /// <param name="id">Location id.</param>
        /// <returns>Returns location data. If location doesn't exist - return null.</returns>
        public JsonData getBonusLevelData(int id) {
            JsonData result;
            return _bonusLevels.TryGetValue(id, out result) ? result : null;
        }

        public override void changeLanguage() {
            base.changeLanguage();
            // Requires `_posts` and `_unlocksAll` from `init`; it rereads the XML-derived values
            // and then rebuilds tasks from the cached data.
            energyAddTime = _gameXML["maps"].attrAsInt(field_energyTime);
            _maxLevelCount = _gameXML["locations"].ChildNodes.Count;
            _posts.xml = _gameXML["posts"];
            _unlocksAll.xml = _gameXML[field_unlocks];
            initializationTask(_currentTasksData);
        }
    }
}
