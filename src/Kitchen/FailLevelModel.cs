/*
 * Model behind the level-failed window. It holds the start data and result of the finished kitchen
 * level and exposes the level's star gold thresholds and recipe list. It closes its window with a
 * Result naming the player's choice. setLevelData must be called before the getters, getRecipes or
 * sendStatistics, since each reads the stored data. Social actions go through the injected social
 * manager, and sendStatistics collects level, progress, bonus and balance figures into a
 * dictionary for FinishLevelWindow.initStatisticsBriviRio.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using app;
using Engine;
using itemsLib;
using kitchenLib;
using mapLib;
using Models;
using Social;
using utils;
using Zenject;
using Object = System.Object;

namespace Kitchen {
    public class FailLevelModel : IFailLevelModel, IObservable {
        /// <summary>
        /// Set by Zenject field injection after construction, so it is still null inside the
        /// constructor.
        /// </summary>
        [Inject]
        private readonly ISocialManager _socManager;
        private readonly IUIManager _uiManager;
        private StartKitchenData _startKitchenData;
        private KitchenResult _kitchenResult;

        public int level { get;  private set; }
        public int location { get;  private set; }
        public Action<string, object, object> OnChanged { get; set; }
        public String challengeUid { get; private set; }

        public string goldForStar1{ get; private set; }
        public string goldForStar2{ get; private set; }
        public string goldForStar3{ get; private set; }

        public StartKitchenData startKitchenData 
        {
            get { return _startKitchenData; }
        }

        public KitchenResult kitchenResult {
            get { return _kitchenResult;}
        }

        public FailLevelModel(IUIManager uiManager) {
            _uiManager = uiManager;
        }

        public void init() {
        }

        public void fbLogin(Action<bool> callback) {
            _socManager.login(callback);
        }

        public bool isFbConnected {
            get { return _socManager.isLoggedIn; }
        }

        public void replay(){
            _uiManager.closeWindow(this, new Result(Result.REPLAY));
        }

        public void shop(){
            _uiManager.closeWindow(this, new Result(Result.SHOP));
        }

        public void invite() {
            _socManager.inviteFriend((b) => { });
        }

        public void tryRecipe(XmlNode model){
            _uiManager.closeWindow(this, new Result(Result.TRY_RECIPE, model));
        }

        public void challengeFriend(string uid) {
            // Stored before closing so the handler of the CHALLANGE result can read challengeUid
            // from this model.
            challengeUid = uid;
            _uiManager.closeWindow(this, new Result(Result.CHALLANGE));
        }

        /// <summary>
        /// Result passed to closeWindow: type holds one of the constants below, and item carries
        /// the recipe node only for TRY_RECIPE.
        /// </summary>
        public class Result {
            public const string CANCEL = "RESULT_CANCEL";
            public const string REPLAY = "RESULT_REPLAY";
            public const string TRY_RECIPE = "RESULT_TRY_RECIPE";
            public const string CHALLANGE = "RESULT_CHALLANGE";
            public const string SHOP = "RESULT_SHOP";
            public const string INVITE = "RESULT_INVITE";

            public readonly string type;
            public readonly XmlNode item;

            public Result(string type, XmlNode item = null) {
                this.type = type;
                this.item = item;
            }
        }

        public void close(){
            _uiManager.closeWindow(this, new Result(Result.CANCEL));
        }

        public void setLevelData(StartKitchenData startKitchenData, KitchenResult kitchenRes){
            _startKitchenData = startKitchenData;
            _kitchenResult = kitchenRes;
            // level takes the location's id, and location takes the map's id.
            level = _startKitchenData.location.id;
            location = _startKitchenData.map.id;

            goldForStar1 = _startKitchenData.location.location.goldForStar1.ToString();
            goldForStar2 = _startKitchenData.location.location.goldForStar2.ToString();
            goldForStar3 = _startKitchenData.location.location.goldForStar3.ToString();
        }

        public List<XmlNode> getRecipes(){
            TLocation location = _startKitchenData.location;
            // The found items are sorted in place by ascending openAt, except at location id 12,
            // where the XML order is kept.
            List<XmlNode> models = TItem.findDataItems(location.location.xml["recipes"].ChildNodes);

            if (location.id != 12) {
                models.Sort((x, y) => {
                    int str1 = XmlDataAdapter.attrAsInt(x, "openAt");
                    int str2 = XmlDataAdapter.attrAsInt(y, "openAt");

                    // The difference serves as the comparer result: openAt 5 against 20 gives -15,
                    // so the first recipe sorts earlier.
                    return str1 - str2;
                });
            }

            return models;
        }

        public void destroy(){
            
        }

        public void sendStatistics()
        {
            // bonusGold, bonusKeys and bonusEnergy start at 0 and may be overwritten below.
            // bonusMoney and the progress entries appear only when their conditions hold.
            Dictionary <String, object> data = new Dictionary<string, object>();
            data.Add("levelId", _kitchenResult.loc.id);
            if (TKitchen.progress != null)
            {
                // The gap between server time and the progress time, divided by 1000: a gap of
                // 90000 is recorded as 90.
                data.Add("timePassing", (app.Game.instance.serverTime - TKitchen.progress.time) / 1000);
                data.Add("luckyClients", TKitchen.progress.c);
                data.Add("loserClients", TKitchen.progress.loserClients);
                data.Add("soldDishes", TKitchen.progress.c);
                data.Add("burnDishes", TKitchen.progress.burnDishes);
            }
            data.Add("gold", _kitchenResult.gold);
            data.Add("stars", _kitchenResult.stars);
            data.Add("bonusGold", 0);
            data.Add("bonusKeys", 0);
            data.Add("bonusEnergy", 0);
            data.Add("bonusItems", new List<string>());


            List<RewardData> bonuses = new List<RewardData>();
            // Stars earned for the gold total; used to pick the bonus node and, as newLevel > 0,
            // in the final call.
            int newLevel = _startKitchenData.location.location.getStarsByGold(_kitchenResult.gold);

            // Bonus rewards are reported only for a first-time pass or a bonus level, and only
            // with at least one star; otherwise only extra keys, if any, are recorded.
            if (_kitchenResult.firstTime || _kitchenResult.loc.isBonusLevel)
            {
                if (newLevel >= 1)
                {
                    XmlNode bonus;
                    if (_kitchenResult.loc.isBonusLevel)
                    {
                        // Bonus levels have one reward node per star count, so two stars read the
                        // bonus2 element; regular levels use the single bonus element.
                        bonus = _kitchenResult.loc.location.xml["bonus"+newLevel];
                    }
                    else
                    {
                        bonus = _kitchenResult.loc.location.xml["bonus"];
                    }

                    List<MItem> rewards = new List<MItem>();
                    foreach (XmlElement chieldNode in bonus.ChildNodes)
                    {
                        MItem item = app.Game.instance.user.items.getItem(XmlDataAdapter.attrAsInt(chieldNode, "id"));
                        // Technic items the user already owns are left out. A null item does not
                        // match the pattern, so an item the user lacks is still reported.
                        if (item is {isTechnic: true, count: > 0})
                        {
                            continue;
                        }

                        MItem reward = new MItem(XmlDataAdapter.attrAsInt(chieldNode, "id"), app.Game.instance.gameXML, null)
                        {
                            count = XmlDataAdapter.attrAsInt(chieldNode, "count")
                        };
                        // A missing or non-positive count becomes 1.
                        if (reward.count <= 0)
                        {
                            reward.count = 1;
                        }

                        ((List<string>)data["bonusItems"]).Add(reward.code.ToString());
                    }
                    if (XmlDataAdapter.attrAsInt(bonus, "energy") > 0)
                    {
                        int energy = XmlDataAdapter.attrAsInt(bonus, "energy");
                        data["bonusEnergy"] = energy;
                    }
                    if (XmlDataAdapter.attrAsInt(bonus, "money") > 0)
                    {
                        int money = XmlDataAdapter.attrAsInt(bonus, "money");
                        data["bonusMoney"] = money;
                    }
                    if (XmlDataAdapter.attrAsInt(bonus, "gold") > 0)
                    {
                        int gold = XmlDataAdapter.attrAsInt(bonus, "gold");
                        data["bonusGold"] = gold;
                    }
                    // Bonus keys and keys earned in play are summed: a bonus of 2 keys with
                    // addKeys 1 records 3.
                    if (XmlDataAdapter.attrAsInt(bonus, "keys") > 0 || _kitchenResult.addKeys > 0)
                    {
                        int generate = _kitchenResult.addKeys + XmlDataAdapter.attrAsInt(bonus, "keys");
                        data["bonusKeys"] = generate;
                    }
                }
                else if (_kitchenResult.addKeys > 0)
                {
                    data["bonusKeys"] = _kitchenResult.addKeys;
                }
            }
            else if (_kitchenResult.addKeys > 0)
            {
                data["bonusKeys"] = _kitchenResult.addKeys;
            }

            data["balanceMoney"] = app.Game.instance.user.money;
            data["balanceGold"] = app.Game.instance.user.gold;
            data["balanceKeys"] = app.Game.instance.user.starKeys;
            data["balanceEnergy"] = app.Game.instance.user.energy;
            // The item list is replaced by a comma-joined string of codes; codes 101 and 205
            // become "101,205".
            data["bonusItems"] = string.Join(",", ((List<string>)data["bonusItems"]).ToArray());
            data["isBonus"] = _kitchenResult.loc.isBonusLevel ? 1 : 0;

            // newLevel > 0 tells the call whether at least one star was earned.
            FinishLevelWindow.initStatisticsBriviRio(newLevel > 0, data, _kitchenResult.gold, _kitchenResult.loc);
        }
    }
}
