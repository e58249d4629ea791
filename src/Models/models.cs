/*
 * Holds the data models built from server JSON and game XML: item inventories, map progress with
 * per-location gold and stars, reward characters, level-gated opening items, quiz flags and basic
 * user profiles. MMap creates its MLocation objects through an injected factory, one per index of
 * the progress array, and updates existing ones in place when later data arrives. MItems wraps
 * each JSON entry in an MItem whose count setter clamps at zero and reports changes through
 * OnChanged. Several parsers fall back to zero, null or default entries when JSON keys or XML
 * nodes are absent.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using app;
using Engine;
using LitJson;
using UnityEngine;
using utils;
using Zenject;

namespace Models {
    /// <summary>
    /// Container factories; MMap uses MLocationFactory to build each MLocation from a code, its
    /// progress JSON and a bonus flag.
    /// </summary>
    public class MMapFactory : Factory<JsonData, MMap> {}

    public class MLocationFactory : Factory<int, JsonData, bool, MLocation> {}

    /// <summary>
    /// Tracks which level-gated item groups from the itemOpen XML the player has not yet received,
    /// and maps a level to the item nodes those groups grant. parse must run before getOpenItems,
    /// since _info is only created there.
    /// </summary>
    public class FakeOpeningItemUtil {

        readonly Xmls.GameXmlWrapper _gameXml;
        readonly Net.IServerFacade _serverFacade;

        /// <summary>
        /// Pending groups; null until parse runs, and afterwards possibly empty.
        /// </summary>
        System.Collections.Generic.List<OpeningItem> _info;

        public FakeOpeningItemUtil(Xmls.GameXmlWrapper gameXml, Net.IServerFacade serverFacade) {
            _gameXml = gameXml;
            _serverFacade = serverFacade;
        }

        public void parse(LitJson.JsonData data) {


            // Only the first call has effect; later server data is ignored once the list exists.
            if (_info != null) {
                return;
            }

            _info = new System.Collections.Generic.List<OpeningItem>();

            // Without an oi key the list stays empty, so getOpenItems returns nothing for any
            // level.
            if (data.hasOwnProperty("oi")) {
                var existsIds = data.hasOwnProperty("oi") ? data["oi"].extractStringArray() : new string[] { };

                var items = _gameXml["itemOpen"].ChildNodes;
                for (var i = 0; i < items.Count; i++) {
                    var item = items[i];
                    var itemId = item.attrAsString("id");
                    // Groups whose id is listed under oi count as already opened and are skipped;
                    // every other itemOpen child becomes a pending group.
                    var isInclude = Array.Find(existsIds, x => x == itemId);
                    if (isInclude == null) {
                        _info.Add(new OpeningItem {
                            id = itemId,
                            items = item.attrAsString("items").Split(','),
                            levelStart = item.attrAsInt("levelStart"),
                            levelEnd = item.attrAsInt("levelEnd")
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Collects, in group order and then in each group's listed order, the item XML node for
        /// every id of each pending group whose inclusive level range contains level. Example: a
        /// group with levelStart 5, levelEnd 7 and items "a,b" yields the nodes for a and b at
        /// level 5, 6 or 7, and nothing at level 8. Ids with no matching item node are skipped.
        /// </summary>
        public System.Collections.Generic.List<XmlNode> getOpenItems(int level) {

            var result = new System.Collections.Generic.List<XmlNode>();
            var openedItems = new System.Collections.Generic.List<OpeningItem>();

            var xmlItems = _gameXml.getItemsOfType("item", true);
            for (var i = 0; i < _info.Count; i++) {
                var item = _info[i];
                if (level >= item.levelStart && level <= item.levelEnd) {
                    openedItems.Add(item);
                    
                    for (var k = 0; k < item.items.Length; k++) {
                        var itid = item.items[k];
                        for (var j = 0; j < xmlItems.Count; j++) {
                            var xmlItem = xmlItems[j];
                            if (xmlItem.attrAsString("id") == itid) {
                                result.Add(xmlItem);
                                break;
                            }
                        }
                    }

                }
            }
            return result;
        }
    }

    public class OpeningItem
    {
        public string id;
        public string[] items;
        public int levelStart;
        public int levelEnd;
    }

    /// <summary>
    /// Quiz availability flag plus stored server state; the first instance built becomes the shared
    /// static instance and later ones leave it unchanged.
    /// </summary>
    public class InteractWithQuiz {
        public static InteractWithQuiz instance;

        public bool enabled;

        readonly Xmls.GameXmlWrapper _gameXml;
        readonly ILog _log;

        JsonData _initServerData;
        JsonData _tutorialState;

        public InteractWithQuiz(Xmls.GameXmlWrapper gameXml, ILog log) {
            _gameXml = gameXml;
            _log = log;
            parseXML();
            if(instance == null) {
                instance = this;
            }
        }

        /// <summary>
        /// enabled turns true only when the game XML has a quiz node; nothing here sets it back to
        /// false.
        /// </summary>
        void parseXML() {
            var quizNode = _gameXml["quiz"];

            if (quizNode != null) {
                enabled = true;
            }
        }

        /// <summary>
        /// Stores the q payload, and the tutorial state under u.t, only when q is present; without
        /// q both fields keep their previous values.
        /// </summary>
        public void parseServerData(LitJson.JsonData data) {
            if (data.hasOwnProperty("q")) {
                _initServerData = data["q"];

                if (data["u"].hasOwnProperty("t")) {
                    _tutorialState = data["u"]["t"];
                }
            }
        }

        public void checkState() {
        }

        /// <summary>
        /// This build has no quiz window, so there is nothing to open.
        /// </summary>
        public void openQuizInterface() {
            _log.logWarning("NOT IMPLEMENTED");
        }
    }

    public class RewardDataVO {
        public XmlNode nodeXml;
        public bool adReward;
        public bool offerWallReward;
        public int gold;
        public int money;
    }

    /// <summary>
    /// Reward model whose rewardItems map item ids, or the names money and gold, to amounts; state
    /// holds one of the three constants below.
    /// </summary>
    public class MCharacter {

        public const int AVAILABLE		= 0;
		public const int COMPLETED		= 1;
		public const int NOT_COMPLETED	= 2;

		public int id;
		public int rewardLevel;
		public int money;
        public int gold;
        public int keys;
        public int energy;
		public int state;
        public string hint;
        private bool _isFree;
        private bool _adReward;
        private bool _adOfReward;
        
		public System.Collections.Generic.Dictionary<string, int> rewardItems = new System.Collections.Generic.Dictionary<string, int>();

        /// <summary>
        /// Ad rewards fill only currencies, leaving id, hint, reward level and state at defaults.
        /// Without an XML node a single entry is made: gold when positive, else money. Example:
        /// gold 0 and money 50 give rewardItems["money"] = 50. Non-ad rewards go through updateXML.
        /// </summary>
        public MCharacter(RewardDataVO rewardData) {
            _adReward = rewardData.adReward;
            _adOfReward = rewardData.offerWallReward;
            if (rewardData.adReward) {
                Debug.LogFormat("MCharacter nodeXml = {0}", rewardData.nodeXml);
                if (rewardData.nodeXml != null) {
                    prepareRewardedUtems(rewardData.nodeXml);
                } else {
                    var dirtyId = rewardData.gold > 0 ? rewardData.gold : rewardData.money;
                    rewardItems[rewardData.gold > 0 ? "gold" : "money"] = dirtyId;
                }
            } else {
                updateXML(rewardData.nodeXml);
            }
		}
        public bool isAdReward { get { return _adReward; } }
        public bool isAdOfReward { get { return _adOfReward; } }

        void prepareRewardedUtems(XmlNode rewardDataNodeXml) {
            fillInCurrency(rewardDataNodeXml);
        }

        public bool IsFree { get { return _isFree; } }

		/// <summary>
		/// Reads the id and the reward level, adds positive currencies, looks up the hint text by
		/// id, then merges each child node's count into rewardItems, overwriting an existing key.
		/// The state is set last, from the user's record for this id and reward level.
		/// </summary>
		public void updateXML(XmlNode xml) {
			id = xml.attrAsInt("id");
			rewardLevel = xml.attrAsInt("reward_after_level");
            fillInCurrency(xml);

			var indi = app.Game.instance.getText("CHIEFS_HELP_HINT_"+id);
			hint = indi;

			var xmlItems = xml.ChildNodes;
            if(xmlItems.Count > 0) {
				foreach(XmlNode xmlItem in xmlItems) {
					var itemId = xmlItem.attrAsString("id");
					if(rewardItems.ContainsKey(itemId)) {
						rewardItems[itemId] = xmlItem.attrAsInt("count");
					}
					else {
						rewardItems.Add(itemId, xmlItem.attrAsInt("count"));
					}
				}
			}

			state = app.Game.instance.user.getChiefHelpState(id, rewardLevel);
        }
        
        /// <summary>
        /// The fields always take the attribute value, but only positive amounts enter rewardItems;
        /// keys and energy are stored under fixed item ids rather than names.
        /// </summary>
        void fillInCurrency(XmlNode xml) {
            money = xml.attrAsInt("money");
            if (money > 0) {
                rewardItems["money"] = money;
            }
            gold = xml.attrAsInt("gold");
            if (gold > 0) {
                rewardItems["gold"] = gold;
            }
            keys = xml.attrAsInt("keys");
            if (keys > 0) {
                rewardItems["30900"] = keys;
            }
            energy = xml.attrAsInt("energy");
            if (energy > 0) {
                rewardItems["30999"] = energy;
            }
        }

        /// <summary>
        /// Completed or free characters keep their state. Otherwise the reward is available only
        /// when the user level is strictly above rewardLevel: with rewardLevel 10, level 10 gives
        /// NOT_COMPLETED and level 11 gives AVAILABLE.
        /// </summary>
        public void UpdateLocalState(int userLevel) {
            if (state == COMPLETED || IsFree) {
                return;
            }
            state = userLevel > rewardLevel ? AVAILABLE : NOT_COMPLETED;
        }

        /// <summary>
        /// Once set, the flag makes UpdateLocalState leave state unchanged; nothing in this class
        /// clears it.
        /// </summary>
        public void free() {
            _isFree = true;
        }
    }

	/// <summary>
	/// Inventory entry keyed by item code; its XML comes from the regular item table, falling back
	/// to in-game items, and is null when neither has the code.
	/// </summary>
	public class MItem : IObservable {

		public readonly int code;
		public readonly int type;
		public readonly string progress;
		public readonly System.Xml.XmlNode xml;
        private readonly Xmls.GameXmlWrapper _gameXml;

		public const string field_count = "count";

		int _count;

		public MItem(int id, Xmls.GameXmlWrapper gameXml, JsonData itemObj = null) {
			_gameXml = gameXml;
			code = id;
			xml = _gameXml.getItem(code);
			if (xml == null) {
				xml = _gameXml.getIngameItem(code);
			}

            // Assigning through the count property applies the zero clamp.
            if (itemObj != null && itemObj.hasOwnProperty("c")) {
                count = (int)itemObj["c"];
            }

			// type and progress stay 0 and null when the XML or the attribute is missing.
			if (xml != null && xml.hasOwnProperty("type")) {
				type = xml.attrAsInt("type");
			}

			if (xml != null && xml.hasOwnProperty("progress")) {
				progress = xml.attrAsString("progress");
			}
		}

		// -- IObservable

		public System.Action<string, System.Object, System.Object> OnChanged { get; set; }

        public int count {
            get {
                return _count;
            }

            // Negative values are stored as 0, and OnChanged fires only on a real change, with the
            // field name and the old and new counts. Example: count 3 set to -2 becomes 0 and
            // reports ("count", 3, 0); setting 0 again reports nothing.
            set {
                var newValue = value>0? value:0;

                if (_count != newValue) {
                    var preValue = _count;
                    _count = newValue;
                    WindowModelHelper.safeCall (OnChanged, field_count, preValue, _count);
                }
            }
        }

		public bool isDouble {
			get {
				if (xml.hasOwnProperty("double")) {
					return xml.attrAsBool("double");
				}
				else 
                    return false;
			}
		}

		public bool isTechnic {
			get {
				// Any nonzero isTechnic value counts as true.
				if(xml.hasOwnProperty("isTechnic")) {
					return xml.attrAsInt("isTechnic")==0? false:true;
				}
				return false;
			}
		}
    }

    /// <summary>
    /// Player inventory built from a JSON object whose keys are item codes as integer strings;
    /// int.Parse throws on any other key.
    /// </summary>
    public class MItems {
        public readonly System.Collections.Generic.List<MItem> items;
        private readonly Xmls.GameXmlWrapper _gameXml;

        public MItems(LitJson.JsonData data, Xmls.GameXmlWrapper gameXml) {
            _gameXml = gameXml;
            items = new System.Collections.Generic.List<MItem>();
            var iDictKeys = ((System.Collections.IDictionary) data).Keys;
            foreach (string key in iDictKeys) {
                var itemObj = data[key];
                items.Add(new MItem(int.Parse(key), _gameXml, itemObj));
            }
        }

        public MItem getItem(int id) {
            return items.Find(x => x.code == id);
        }

        // Поиск итема.
        // Сначала ищит итемы, которые ниже по уровню.
        // Если такие отсутствуют, проверяем массив и ищем на текущем левеле
        public MItem find(int itemCode) {

            // Among held items whose type equals itemCode and whose count is positive, the one
            // with the highest code wins. Example: codes 101 (count 2) and 102 (count 1), both of
            // type 100, make find(100) return 102. Failing that, an item with that exact code is
            // returned; failing that, a new item is built, kept only when its XML exists, and
            // returned either way, so find never returns null.
            MItem res = null;
            for (var i = 0; i < items.Count; i++) {
                var item = items[i];
                if (item.type == itemCode && item.count > 0) {
                    if (res == null || item.code > res.code) {
                        res = item;
                    }
                }
            }
            if (res != null) {
                return res;
            }

            var itm = getItem(itemCode);
            if (itm != null) {
                return itm;
            }

            var newItem = getNewItem(itemCode);
            if(newItem.xml != null) {
                items.Add(newItem);
            }
            return newItem;
        }

        /// <summary>
        /// Each new item is resolved through find, which may itself insert a zero-count entry; when
        /// the result has the same code the counts add up, otherwise the new item is appended as
        /// its own entry.
        /// </summary>
        public void add(System.Collections.Generic.List<MItem> newItems) {
            
            for (var i = 0; i < newItems.Count; i++) {
                var item = newItems[i];
                var itm = find(item.code);
                // если левел итема совпадает добавляем счетчик
                if (itm != null && itm.code == item.code) {
                    itm.count += item.count;
                }
                else {
                    items.Add(item);
                }
            }
        }

        private MItem getNewItem(int id) {
            return new MItem(id, _gameXml);
        }
    }

	/// <summary>
	/// One map level: star gold thresholds from XML, plus the player's gold, stars and, for bonus
	/// levels, activation time from JSON.
	/// </summary>
	public class MLocation {

		public readonly int code;
		public readonly int goldForStar1;
		public readonly int goldForStar2;
		public readonly int goldForStar3;
		public readonly XmlNode xml;

        private readonly bool _isBonusLevel;

		public int gold;
		public int stars;
		public long activedDate;
        private Xmls.GameXmlWrapper _gameXml;

		public MLocation(int code, JsonData data, bool isBonusLevel, Xmls.GameXmlWrapper gameXml) {
			this.code = code;
            _isBonusLevel = isBonusLevel;
            _gameXml = gameXml;
			
			// A code with no XML node falls back to location "0" with the same bonus flag.
			xml = _gameXml.getLocation(code.ToString(), isBonusLevel);
			if(xml==null) {
				xml = _gameXml.getLocation("0", isBonusLevel);
			}

            // Progress is applied before the thresholds are read; null data leaves gold, stars and
            // activedDate at 0.
            update(data);

			goldForStar1 = xml.attrAsInt("star1");
			goldForStar2 = xml.attrAsInt("star2");
			goldForStar3 = xml.attrAsInt("star3");
		}

		public void update(JsonData data) {
            if (data != null) {
                gold = (int)data["g"];
                stars = (int)data["s"];
                // Only bonus levels read the t time value; regular levels keep 0.
                activedDate = _isBonusLevel ? JsonDataAdapter.toLong(data["t"]) : 0;
            }
		}

		public int getStars() {
			return stars;
		}

		/// <summary>
		/// Returns the first two thresholds, star1 then star2.
		/// </summary>
		public int[] getGoldForStars() {
			return new int[2] { goldForStar1, goldForStar2 };
		}

		/// <summary>
		/// Counts the thresholds reached by the given gold, or by the stored gold when value is
		/// negative (the default -1). Each check overwrites the last, so the highest satisfied
		/// threshold decides: with thresholds 100, 200, 300, 250 gold gives 2 and 99 gold gives 0.
		/// </summary>
		public int getStarsByGold(int value = -1) {
			var result = 0;
			var currentGold = value>=0? value : gold;
			if (goldForStar1 <= currentGold) {
				result = 1;
			}
			if (goldForStar2 <= currentGold) {
				result = 2;
			}
			if (goldForStar3 <= currentGold) {
				result = 3;
			}
			return result;
		}
	}

	public class MMap {
        
        private readonly MLocationFactory _locationFactory;

        public readonly int id;
		readonly System.Collections.Generic.List<MLocation> _locations = new System.Collections.Generic.List<MLocation>();

		public MMap(JsonData map, MLocationFactory locationFactory) {
            _locationFactory = locationFactory;
            id = 0;
			// Null or empty progress still yields one default location with code 0 and no data, so
			// the map is not empty after construction.
			if(map == null) {
				_locations.Add(_locationFactory.Create(0, null, false));
				return;
			}

			var dataArray = map.toArray();
			if(dataArray.Length == 0) {
				_locations.Add(_locationFactory.Create(0, null, false));
				return;
			}

			update(new System.Collections.Generic.List<JsonData>(dataArray));
		}

		/// <summary>
		/// Array index i becomes location code i; existing locations are updated in place, new ones
		/// are created through the factory as non-bonus levels.
		/// </summary>
		public void update(System.Collections.Generic.List<JsonData> map) {
			for(var i=0; i<map.Count; i++) {
				findLocation(i, map[i]);
			}
		}

		/// <summary>
		/// Get-or-create by code; for an existing location, null data leaves it unchanged because
		/// MLocation.update ignores null.
		/// </summary>
		public MLocation findLocation(int locationId, JsonData locationData = null) {
			var location = _locations.Find(x => x.code == locationId);
			if(location == null) {
				location = _locationFactory.Create(locationId, locationData, false);
				_locations.Add(location);
			}
			else {
				location.update(locationData);
			}
			return location;
		}
	}
    
	/// <summary>
	/// Profile and map progress for a user or friend, filled from JSON by initialization.
	/// </summary>
	public class BaseUser : app.IDynamicLanguage {

        protected readonly ILog _log;

        public string uid;
        public string lastname;
        private int _currentFloor;

        private string _firstname;
        private string _gender;
        private string _imageUrl;
        private string _bigImageUrl;
		
        protected System.Collections.Generic.Dictionary<int, JsonData> _bonusLevels;

		protected System.Collections.Generic.List<JsonData> _mapProgres = new System.Collections.Generic.List<JsonData>();

        public int _vipStatus;
        private string _birthday;

        public BaseUser(ILog log) {
            _log = log;
        }

        public int currentFloor { get { return _currentFloor; } set { _currentFloor = value; } }

        public string firstname { get { return _firstname; } set { _firstname = value; } }
        public string gender { get { return _gender; } set { _gender = value; } }
        public string imageUrl { get { return _imageUrl; } set { _imageUrl = value; } }
        public string bigImageUrl { get { return _bigImageUrl; } set { _bigImageUrl = value; } }
        public int level { get; set; }
        public bool isVip { get { return _vipStatus == 0 ? false : true; } }

        /// <summary>
        /// Profile fields are read only when friendData is given, and progress only when mapProgres
        /// has entries: then the m array replaces the stored progress, c sets the level, bm sets
        /// bonus levels and v, when present, the VIP status. A null or empty mapProgres keeps
        /// earlier progress.
        /// </summary>
        public virtual void initialization(JsonData friendData, JsonData mapProgres = null) {
            if(friendData != null) {
                uid = (string)friendData["id"];
                firstname = (string)friendData["firstname"];
                lastname = (string)friendData["lastname"];
                imageUrl = (string)friendData["imageUrl"];
                bigImageUrl = (string)friendData["bigImageUrl"];
                gender = (string)friendData["gender"];
                _birthday = (string)friendData["birthday"];
            }
            if(mapProgres != null) {
                if(mapProgres.Count != 0) {
                    _mapProgres.Clear();
                    _mapProgres.AddRange(JsonDataAdapter.toArray(mapProgres["m"]));
                    level = (int)mapProgres["c"];
                    _bonusLevels = MUserParsingHelper.parseBonusLevels(mapProgres["bm"]);
					if(mapProgres.hasOwnProperty("v")) {
						_vipStatus = (int)mapProgres["v"];
					}
                }
            }
        }

        /// <summary>
        /// Returns the g gold value of a progress entry, or 0 when it is absent. Regular levels
        /// index the m array by level number, so with three entries "3" gives 0; bonus levels look
        /// up the parsed bm dictionary by the same number. A non-numeric id makes int.Parse throw.
        /// </summary>
        public int getLocationScore(string locIdTxt, bool isBonus = false) {
            var levelNum = int.Parse(locIdTxt);

            if (isBonus) {
                if (_bonusLevels == null || !_bonusLevels.ContainsKey(levelNum)) return 0;
                return (int)_bonusLevels[levelNum]["g"];
            }
            if (_mapProgres == null || _mapProgres.Count <= levelNum) return 0;
            return (int)_mapProgres[levelNum]["g"];
        }

		public virtual void changeLanguage() {
			
		}

		/// <summary>
		/// Whole years since the birthday, computed as elapsed days over the mean Gregorian year
		/// length and truncated; 0 when the birthday is missing or unparsable.
		/// </summary>
		public int age {
			get {
				DateTime date;
				if(DateTime.TryParse(_birthday, out date)) {
					return (int)((DateTime.Now - date).TotalDays / 365.2425f);
				}
				else {
					return 0;
				}
			}
		}

		public string birthday {
			get {
				return _birthday;
			}
		}
    }
}
