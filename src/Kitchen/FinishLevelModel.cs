/*
 * Drives the window shown after a kitchen level ends. setLevelData stores the level's start data
 * and result, and the other members read them, so it must be called first. getRewards grants the
 * bonus items, energy, money, gold and keys set in the location XML and sends statistics.
 * endLevelCheck may open follow-up popups and arms a one-time offer check. next, close, shop and
 * challengeFriend close the window with a Result whose type tells the caller what to do next.
 */
using System.Collections.Generic;
using System.Xml;
using analytics;
using app;
using Engine;
using Facebook.Unity;
using Models;
using Net;
using Social;
using utils;
using Xmls;
using Zenject;
using mapLib;
using kitchenLib;

namespace Kitchen
{
    public class FinishLevelModel : IFinishLevelModel
    {
        /// <summary>
        /// Zenject sets these [Inject] fields by reflection after the constructor runs, which is
        /// how readonly fields with no constructor assignment still get values.
        /// </summary>
        [Inject]
        private readonly ISocialManager _socManager;
        [Inject]
        private readonly FlashVars _flashVars;
        [Inject]
        private readonly ILog _log;
        [Inject]
        private readonly FakeOpeningItemUtil _fakeOpeningItemUtil;
        [Inject]
        private readonly IServerFacade _serverFacade;

        private readonly GameXmlWrapper _gameXml;
        private readonly IUIManager _uiManager;
	    private StartKitchenData _startKitchenData;
        private KitchenResult _kitchenResult;
        /// <summary>
        /// Set by endLevelCheck, then read and cleared by checkActiveOffers, so the beginner offer
        /// check runs at most once each time the flag is set.
        /// </summary>
        private bool _isOffersAvailable;

        public FinishLevelModel(IUIManager uiManager, ILog log, GameXmlWrapper gameXml, FakeOpeningItemUtil fakeOpeningItemUtil)
        {
            _uiManager = uiManager;
            _log = log;
            _gameXml = gameXml;
            _fakeOpeningItemUtil = fakeOpeningItemUtil;
        }

        /// <summary>
        /// level is filled from the played location's id and location from the map id, both in
        /// setLevelData.
        /// </summary>
        public int level { get; private set; }
        public int location { get; private set; }
        /// <summary>
        /// Written by challengeFriend just before the window closes with CHALLANGE, so the caller
        /// can read which friend was picked.
        /// </summary>
        public string challengeUid { get; private set; }

        public System.Action<string, object, object> OnChanged { get; set; }

        public StartKitchenData startKitchenData
        {
            get { return _startKitchenData; }
        }

        public KitchenResult kitchenResult
        {
            get { return _kitchenResult; }
        }

        public void init()
        {
        }

        /// <summary>
        /// The three popups are considered only for a first completion with at least one star while
        /// the user's level is above 10.
        /// </summary>
        public void endLevelCheck()
        {
            if (_kitchenResult.stars > 0 && _kitchenResult.firstTime && Game.instance.user.level > 10)
            {
                checkFriendOvertaking();
                CheckForNewTechnics();
                checkViralPromo();
            }

			List<XmlNode> openItems = _fakeOpeningItemUtil.getOpenItems(_kitchenResult.loc.id);
			// Example: stars 2 and loc.id 7 with 3 open items gives show true, so the flag stays
			// false; loc.id 18 with 3 items gives show false, so the flag is set. Nothing here
			// clears the flag.
			bool show = openItems.Count > 0 && _kitchenResult.loc.id != 18;

            if (_kitchenResult.stars > 0 && !show)
            {
                _isOffersAvailable = true;
            }
        }

        /// <summary>
        /// Works only from location code 2 upward. It collects purchasable items (coin or gold
        /// price above 0) that unlock at the user's current level, are not boosts, do not have
        /// disableNotify 1 and are not yet owned. It then appends the location's opening items and
        /// shows them in NewTechnicsWindow.
        /// </summary>
        private void CheckForNewTechnics()
        {
            if (_kitchenResult.loc.location.code < 2) return;
            List<XmlNode> popupItems = new List<XmlNode>();
            List<XmlNode> items = Game.instance.gameXML.getItemsOfType("item");
            foreach (XmlNode itemNode in items)
            {
                int unlockCoinPrice = XmlDataAdapter.attrAsInt(itemNode, "money");
                int unlockGoldPrice = XmlDataAdapter.attrAsInt(itemNode, "gold");
                if (unlockCoinPrice > 0 || unlockGoldPrice > 0)
                {
                    int unlockLvlNum = XmlDataAdapter.attrAsInt(itemNode, "level");
                    if (unlockLvlNum == Game.instance.user.level)
                    {
                        string nodeType = XmlDataAdapter.attrAsString(itemNode, "type");
                        int disableNotify = XmlDataAdapter.attrAsInt(itemNode, "disableNotify");

                        if (nodeType != "boost" && disableNotify != 1)
                        {
                            MItem item1 = Game.instance.user.items.find(XmlDataAdapter.attrAsInt(itemNode, "id"));
                            if (item1.count <= 0)
                            {
                                popupItems.Add(itemNode);
                            }
                        }
                    }
                }
            }

            // Drops any candidate whose type the user already owns with a higher code. After
            // Remove, i-- makes the loop check the same index again, which now holds the next
            // element: with [A,B,C], removing A sets i to -1 and the increment brings B to index
            // 0.
            for (int i = 0; i < popupItems.Count; i++)
            {
                MItem item = Game.instance.user.items.find(XmlDataAdapter.attrAsInt(popupItems[i], "id"));
                foreach (var itemNod in items)
                {
                    MItem item1 = Game.instance.user.items.find(XmlDataAdapter.attrAsInt(itemNod, "id"));
                    if (item1.count > 0 && item1.type == item.type && item1.code > item.code)
                    {
                        popupItems.Remove(popupItems[i]);
                        i--;
                        break;
                    }
                }
            }

            int locationID = _kitchenResult.loc.id;
            List<XmlNode> openItems = _fakeOpeningItemUtil.getOpenItems(locationID);
            // Opening items are appended after the filtering loop, so the owned-higher-code check
            // never removes them.
            popupItems.AddRange(openItems);

            if (popupItems.Count == 0)
            {
                return;
            }

            // Locations with id 4 or 5 get no popup even when items were found.
            if (locationID != 4 && locationID != 5)
            {
                NewTechnicsModel.Result popupResult = null;
                // Only a RESULT_SHOP answer from the popup acts here: it closes this window with a
                // SHOP result that carries the location id. Every other result type is ignored.
                _uiManager.showWindow(typeof(NewTechnicsWindow), -1,
                    (Engine.Window sender, object result) =>
                    {
                        popupResult = (NewTechnicsModel.Result)result;
                        switch (popupResult.type)
                        {
                            case "RESULT_SHOP":
                                shop(locationID);
                                break;
                        }
                    }).setData(popupItems);
            }
        }

        private void checkViralPromo()
        {
            // Runs only for location code 16. It turns on the viral button in the down panel and
            // opens the viral quest window.
            if (_kitchenResult.loc.location.code != 16) return;

            ui.TDownPanelView.instance.setViralButtonStatus(true);
            _uiManager.showWindow(typeof(TViralQuest), -1, null);
        }

        private void checkFriendOvertaking()
        {
            // Runs only from location code 10 upward, only when the friend progress map has an
            // entry keyed by the location id as a string, and only while logged in.
            if (_kitchenResult.loc.location.code < 10) return;

            if (Game.instance.friendsMapProgress.ContainsKey(_kitchenResult.loc.id.ToString()) && isFbConnected)
            {
                List<BaseUser> o = Game.instance.friendsMapProgress[_kitchenResult.loc.id.ToString()];
                BaseUser temp = o.Find(delegate (BaseUser x)
                {
                    return x.uid.Equals(_flashVars.getVar(FlashVars.USER_ID));
                });

                // When the current user's id from FlashVars is not among the users listed for this
                // location, TBeatFriend opens with that list and the level result.
                if (temp == null)
                {
                    _uiManager.showWindow(typeof(TBeatFriend), -1, null).
                        setData(Game.instance.friendsMapProgress[_kitchenResult.loc.id.ToString()], _kitchenResult);
                }
            }
        }

        public void fbLogin(System.Action<bool> callback)
        {
            _socManager.login(callback);
        }

        public bool isFbConnected
        {
            get { return _socManager.isLoggedIn; }
        }

        public void next(bool sendPost)
        {
            // Posts to the wall only when asked, and wallPostToFB also returns early when the user
            // is not logged in. The offer check runs before the window closes.
            if (sendPost) wallPostToFB();
            checkActiveOffers();
            // Closes with CANCEL when checkChiefReward returns true for this location, otherwise
            // with NEXT.
            _uiManager.closeWindow(this,
                new Result(mapLib.TMapView.instance.checkChiefReward(_kitchenResult.loc.id) ? Result.CANCEL : Result.NEXT));
        }

        private void checkActiveOffers()
        {
            if (_isOffersAvailable)
            {
                _isOffersAvailable = false;
                CheckBeginnerOffer checkBeginnerOffer = new CheckBeginnerOffer(_serverFacade, _uiManager);
                checkBeginnerOffer.start(_kitchenResult.loc.id, _kitchenResult.loc.isBonusLevel);
            }
        }

        private void wallPostToFB()
        {
            if (!_socManager.isLoggedIn)
                return;

            Game game = Game.instance;
            TLocation l = _kitchenResult.loc;

            string currentLevelGold = app.Game.instance.user.gold.ToString();
            // The bonus-level text and caption are built first and replaced for a regular level.
            // %GOLD% takes the user's current gold balance, not the gold earned in the level.
            string postText = game.getText("BONUS_LEVEL_COMPLETE_PUBLISH_TEXT").Replace("%GOLD%", currentLevelGold);
            string caption = game.getText("HEAD_BONUS_LEVEL_POST");

            if (!l.isBonusLevel)
            {
                // %LEVEL% shows the id plus one, so location id 4 is shown as 5.
                postText = game.getText("LEVEL_COMPLETE_PUBLISH_TEXT").Replace("%LEVEL%", (l.id + 1).ToString()).Replace("%GOLD%", currentLevelGold);
                caption = game.getText("HEAD_LEVEL_POST");
            }

            var navigateData = new WallPostData()
            {

                link = _flashVars.getVar(FlashVars.STAT_URL) + Game.instance.getText("LEVEL_COMPLETE_PUBLISH_HTML_URL_MOBILE"),
                linkDescription = postText,
                linkCaption = caption

            };

            _socManager.socialNetwork.wallPost(navigateData, onCompletePost);
        }
        
        private void onCompletePost(bool b)
        {
            TLocation l = _kitchenResult.loc;
            // The analytics event is sent whatever the post outcome b is; only the bonus-level
            // flag picks the event name.
            DevToDevController.postEvent(l.isBonusLevel ? "typeFbPost14" : "typeFbPost15");
        }

        /// <summary>
        /// afterLocId stays -1 when the presenter opens the shop; the NewTechnics popup passes the
        /// location id instead.
        /// </summary>
        public void shop(int afterLocId = -1)
        {
            _uiManager.closeWindow(this, new Result(Result.SHOP, afterLocId));
        }

        public void invite()
        {
           // The invite gets an empty callback, so its outcome is ignored.
           _socManager.inviteFriend(delegate (bool b){});
        }

        public void challengeFriend(string uid)
        {
            challengeUid = uid;
            _uiManager.closeWindow(this, new Result(Result.CHALLANGE));
        }

        public void close()
        {
            // Same order as next: offer check, then close with CANCEL. checkChiefReward runs after
            // the close and its return value is ignored.
            checkActiveOffers();
            _uiManager.closeWindow(this, new Result(Result.CANCEL));
            TMapView.instance.checkChiefReward(_kitchenResult.loc.id);
        }

	    public void setLevelData(StartKitchenData startKitchenData, KitchenResult kitchenRes)
	    {
	        // Must run before the other members, since they all read _kitchenResult or
	        // _startKitchenData.
	        _startKitchenData = startKitchenData;
	        _kitchenResult = kitchenRes;
		    level = _startKitchenData.location.id;
		    location = _startKitchenData.map.id;
	    }

	    /// <summary>
	    /// Has side effects: every call adds the granted items, money, gold and keys to the user
	    /// again and sends the statistics. It returns the granted rewards for display.
	    /// </summary>
	    public List<RewardData> getRewards()
	    {
	        Dictionary<string, object> statisticData = new Dictionary<string, object>();
            statisticData.Add("levelId", _kitchenResult.loc.id);

            // Timing and client fields are sent only when kitchen progress exists. timePassing is
            // the server-time difference divided by 1000, so 125000 - 5000 gives 120.
            if (TKitchen.progress != null)
            {
                statisticData.Add("timePassing", (Game.instance.serverTime - TKitchen.progress.time) / 1000);
                statisticData.Add("luckyClients", TKitchen.progress.c);
                statisticData.Add("loserClients", TKitchen.progress.loserClients);
                statisticData.Add("soldDishes", TKitchen.progress.c);
                statisticData.Add("burnDishes", TKitchen.progress.burnDishes);
            }

            statisticData.Add("gold", _kitchenResult.gold);
            statisticData.Add("stars", _kitchenResult.stars);
            // Bonus fields start at zero so they exist even when nothing is granted; bonusMoney is
            // added only when money is granted.
            statisticData.Add("bonusGold", 0);
            statisticData.Add("bonusKeys", 0);
            statisticData.Add("bonusEnergy", 0);
            statisticData.Add("bonusItems", new List<string>());

            List<RewardData> rewards = new List<RewardData>();
		    // Stars are worked out again from the gold via the location's thresholds, so they can
		    // differ from _kitchenResult.stars.
		    int currentStars = _startKitchenData.location.location.getStarsByGold(_kitchenResult.gold);

		    // Bonus rewards apply to a first completion, or to any bonus-level play, with at least
		    // one star.
		    if ((_kitchenResult.firstTime || _kitchenResult.loc.isBonusLevel) && currentStars >= 1)
		    {
                XmlNode node;
	            if (_kitchenResult.loc.isBonusLevel)  
	            {
	                // Bonus levels pick the child node by star count, so 3 stars reads "bonus3";
	                // regular levels always read "bonus".
	                node = _kitchenResult.loc.location.xml["bonus" + currentStars];
	            }
	            else
	            {
	                node = _kitchenResult.loc.location.xml["bonus"];
	            }

	            List<MItem> items = new List<MItem>();
	            foreach (XmlElement item in node.ChildNodes)
	            {
	                MItem existItem = Game.instance.user.items.getItem(XmlDataAdapter.attrAsInt(item, "id"));
	                // Equipment (technic) items the user already owns are neither granted again
	                // nor listed.
	                if (existItem!=null && existItem.isTechnic && existItem.count > 0) continue;

	                MItem m = new MItem(XmlDataAdapter.attrAsInt(item, "id"), Game.instance.gameXML, null)
	                {
	                    count = XmlDataAdapter.attrAsInt(item, "count")
	                };
					rewards.Add(new RewardData{type = RewardData.RewardType.Item,rewardItem = m, amount = m.count} );
	                items.Add(m);
                    (statisticData["bonusItems"] as List<string>).Add(m.code.ToString());
	            }

	            // Collected items are added to the inventory in one batch after the loop.
	            Game.instance.user.items.add(items);
                
	            if (XmlDataAdapter.attrAsInt(node, "energy") > 0)
	            {
	                int energy = XmlDataAdapter.attrAsInt(node, "energy");
					rewards.Add(new RewardData{type = RewardData.RewardType.Energy,amount = energy});
                    statisticData["bonusEnergy"] = energy;
	            }
	            if (XmlDataAdapter.attrAsInt(node, "money") > 0)
	            {
	                int money = XmlDataAdapter.attrAsInt(node, "money");
					rewards.Add(new RewardData{type = RewardData.RewardType.Money,amount = money});
	                Game.instance.user.money += money;
                    statisticData["bonusMoney"] = money;
	            }
	            if (XmlDataAdapter.attrAsInt(node, "gold") > 0)
	            {
	                int gold = XmlDataAdapter.attrAsInt(node, "gold");
					rewards.Add(new RewardData{type = RewardData.RewardType.Gold,amount = gold});
	                Game.instance.user.gold += gold;
                    statisticData["bonusGold"] = gold;
	            }
	            if (XmlDataAdapter.attrAsInt(node, "keys") > 0 || _kitchenResult.addKeys > 0)
	            {
	                // Keys combine the result's extra keys and the node's keys: addKeys 1 and a
	                // node value of 2 grant 3.
	                int key = _kitchenResult.addKeys + XmlDataAdapter.attrAsInt(node, "keys");
					rewards.Add(new RewardData{type = RewardData.RewardType.Keys,amount = key});
                    Game.instance.user.starKeys += key;
	                statisticData["bonusKeys"] = key;
	            }
            }
		    else
		    {
                // Without bonus rewards, only the extra keys from the level result are granted.
                if (_kitchenResult.addKeys > 0)
                {
                    int key = _kitchenResult.addKeys;
					rewards.Add(new RewardData{type = RewardData.RewardType.Keys,amount = key});
                    Game.instance.user.starKeys += key;
                    statisticData["bonusKeys"] = key;
                }
		    }

            // Balances are read after all the grants above, so they include them.
            statisticData["balanceMoney"] = Game.instance.user.money;
            statisticData["balanceGold"] = Game.instance.user.gold;
            statisticData["balanceKeys"] = Game.instance.user.starKeys;
            statisticData["balanceEnergy"] = Game.instance.user.energy;

            // The list is replaced by a comma-joined string, e.g. codes 12 and 40 become "12,40".
            // Any later read that casts this entry to a list would now get null.
            statisticData["bonusItems"] = string.Join(",", (statisticData["bonusItems"] as List<string>).ToArray());
            statisticData["isBonus"] = _kitchenResult.loc.isBonusLevel ? 1 : 0;

            // Passes whether the recomputed stars are above zero, together with the collected
            // statistics.
            FinishLevelWindow.initStatisticsBriviRio(currentStars > 0, statisticData, _kitchenResult.gold, _kitchenResult.loc);

		    return rewards;
	    }

        public void destroy()
        {
        }

        /// <summary>
        /// Tells the code that opened the window what the player chose. afterLocId is -1 unless a
        /// shop request came with a location id.
        /// </summary>
        public class Result
        {
            public const string CANCEL = "RESULT_CANCEL";
            public const string NEXT = "RESULT_NEXT";
            public const string SHOP = "RESULT_SHOP";
            public const string INVITE = "RESULT_INVITE";
            public const string CHALLANGE = "RESULT_CHALLANGE";

            public readonly string type;
            public readonly int afterLocId;

            public Result(string type, int afterLocId = -1)
            {
                this.type = type;
                this.afterLocId = afterLocId;
            }
        }
    }
}
