/*
 * Runs one kitchen level from setup to result. init clones the location XML (or builds a one-guest
 * training location), reads limits and special guests, and creates device and product items.
 * Unless this is a training recipe, it then either reports a missing device or asks the server to
 * start the level. The server reply goes through showStartAnimations, an optional goals popup and
 * showAllEvents to start, which creates the static progress and hands guests to TGuest. TGuest
 * calls locationComplete back; the server's answer ends in onMapEndData, which updates the user
 * and sends a KitchenResult to the view. Static state (instance, progress, TGuest fields) is reset
 * by free, which restartTrainingRecipe runs before calling init again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using analytics;
using app;
using DevToDev;
using Engine.Time;
using Engine;
using Engine.Localization;
using externalLib;
using kitchenLib;
using Kitchen;
using LitJson;
using mapLib;
using Models;
using Net;
using Server;
using sound;
using itemsLib;
using stat;
using ui;
using ui.NewShopWindow;
using UnityEngine;
using utils;
using Xmls;
using Zenject;

namespace kitchenLib
{
	/// <summary>
	/// Implements IObservable through OnChanged: the visibility and pause properties call it with
	/// the field-name constant, the old value and the new value.
	/// </summary>
	public class TKitchen : IObservable
	{
		/// <summary>
		/// Kept after construction because TMyPers, TItemDevice and TItem are resolved from it
		/// while a level is being built.
		/// </summary>
		private readonly DiContainer _container;
		private readonly ILog _log;
		private readonly TSounds _tSounds;
		private readonly IMUser _user;
		private readonly IRandom _random;
		private readonly IGame _game;
		private readonly ILocalization _localization;
		private readonly GameXmlWrapper _gameXML;
		private readonly IServerFacade _serverFacade;
		private readonly ISyncProgressManager _syncProgressManager;
		private readonly IUIManager _uiManager;
		private readonly StatisticsManagerBriviRio _statisticsManagerBriviRio;
		private readonly ITime _time;
		private readonly ILibrary _library;
		private readonly ITimersManager _timersManager;

		/// <summary>
		/// Resolves every service up front, so a missing container binding fails here rather than
		/// partway through a level.
		/// </summary>
		public TKitchen(DiContainer container)
		{
			_container = container;
			_log = _container.Resolve<ILog>();
			_tSounds = _container.Resolve<TSounds>();
			_user = _container.Resolve<IMUser>();
			_random = _container.Resolve<IRandom>();
			_game = _container.Resolve<IGame>();
			_localization = _container.Resolve<ILocalization>();
			_gameXML = _container.Resolve<GameXmlWrapper>();
			_serverFacade = _container.Resolve<IServerFacade>();
			_syncProgressManager = _container.Resolve<ISyncProgressManager>();
			_uiManager = _container.Resolve<IUIManager>();
			_statisticsManagerBriviRio = _container.Resolve<StatisticsManagerBriviRio>();
			_time = _container.Resolve<ITime>();
			_library = _container.Resolve<ILibrary>();
			_timersManager = _container.Resolve<ITimersManager>();
		}

		public TMap map;
		public TLocation loc;
		public System.Xml.XmlNode[] listPremium;
		/// <summary>
		/// Premium and bonus nodes joined for the bonus animation window; showAllEvents sets it
		/// back to null after one use.
		/// </summary>
		public System.Xml.XmlNode[] _listItemsEvents;
		private System.Xml.XmlNode[] listBonuses;
		public string trainingRecipeId;
		public System.Xml.XmlNode locXML;
		/// <summary>
		/// Starts as the number of man nodes in the location; additionalClients sets it to 3.
		/// </summary>
		public int mansCount;
		/// <summary>
		/// Equal to mansCount after init and raised by 3 on each additionalClients call.
		/// </summary>
		public int xmlClientCount;
		public int currentClient;
		public int hpCount;
		/// <summary>
		/// Taken from the "heart" attribute, with a default of three per guest, and kept within
		/// 1..30 by init.
		/// </summary>
		public int maxHpCount;
		/// <summary>
		/// Zero means locationComplete applies no essential-dish requirement.
		/// </summary>
		public int essentialDishNeed;
		public int essentialDishId;
		private List<TItem> _itemsList;
		/// <summary>
		/// Queue of devices the user lacks; showNeedItems shows its head and drops it once the user
		/// owns an item.
		/// </summary>
		private List<itemsLib.ItemData> _needItemDev;
		private itemsLib.ItemData _nowNeedItemDev;
		/// <summary>
		/// Follows the most recently created device, but once it holds a device with itemId 20001
		/// later devices no longer replace it.
		/// </summary>
		public TItemDevice lastItemDev;
		/// <summary>
		/// May list the same product more than once; init creates one item per entry.
		/// </summary>
		public List<int> prodIds = new List<int>();
		private List<int> techIds = new List<int>();
		/// <summary>
		/// Guest indices picked at random by specialGuests, one entry per monster or unknown node.
		/// </summary>
		public List<int> monsterAt = new List<int>();
		public List<int> unknownAt = new List<int>();
		/// <summary>
		/// Both factors start at 1 and are overwritten by initBoosters when a chosen bonus carries
		/// the attribute.
		/// </summary>
		public float cookingFactor = 1f;
		public float dishBurnFactor = 1f;
		public MainGameView clip;
		public TMyPers myPers;
		public float cookingFactorFromTutorial;
		/// <summary>
		/// Gold earned in the current level; start resets it and locationComplete compares it with
		/// goldForStar1.
		/// </summary>
		public int gold;
		/// <summary>
		/// Holds loc.getStars() as read at init, not gold; addKeys uses it so that only stars above
		/// this count earn keys.
		/// </summary>
		public int _oldCountGold;
		private JsonData _locCompleteServerObject = new JsonData ();
		/// <summary>
		/// True when loc.star0 was false at init; passed to the result and to the bonus
		/// calculation.
		/// </summary>
		private bool _firstTime;
		private StatisticData _statisticData;
		/// <summary>
		/// The field_* constants are the names sent through OnChanged by the matching properties.
		/// </summary>
		public const string field_paused = "paused";
		private bool _paused;
		public const string field_trainingButtonMcVisible = "trainingButtonMcVisible";
		private bool _trainingButtonMcVisible;
		public const string field_trainingTextVisible = "trainingTextVisible";
		private bool _trainingTextVisible;
		public const string field_kitchenUIBackShopButtonVisible = "kitchenUIBackShopButtonVisible";
		private bool _kitchenUIBackShopButtonVisible;
		public System.Action<string, object, object> OnChanged { get; set; }
		/// <summary>
		/// Timer of the magician heart mode; setPause stops and starts it along with the level.
		/// </summary>
		private Timer timer;
		/// <summary>
		/// Heart-blast length in the unit of the 25 tick interval used by hpMax: 25000 / 25 gives
		/// 1000 ticks.
		/// </summary>
		private const int LOVE_MODE_DURATION = 25000;
		/// <summary>
		/// Tick count for a 1000 interval timer, so the magician mode ends after two ticks.
		/// </summary>
		private const int LOVE_MODE_DURATION_MAGICIAN = 2;
		private const int ADDITIONAL_CLIENTS = 3;
		/// <summary>
		/// Result of the win test in locationComplete; free also passes it to updateMapsLocations.
		/// </summary>
		public bool _levelComplete;
		/// <summary>
		/// Blocks a second heart mode (normal or magician) from starting while one is running.
		/// </summary>
		public bool lovedYou { get; private set;}
		/// <summary>
		/// Limit on lost visitors; zero turns the limit off in locationComplete and
		/// additionalClients.
		/// </summary>
		public int possibleToLose;
		public static bool startWithGoals;
		/// <summary>
		/// Created in start and set back to null at the end of onMapEndData's win and lose
		/// branches.
		/// </summary>
		public static Progress progress;
		public bool instantDish;
		public int visitorsLost;
		public int essentialDishCount;
		/// <summary>
		/// Makes sure a timed level offers extra time only once.
		/// </summary>
		private bool _askAddTime;
		/// <summary>
		/// Set from a bonus "time" attribute; a positive value stops locationComplete from offering
		/// extra time.
		/// </summary>
		public int addTime;
		public System.Xml.XmlNode currentFood;
		public bool askAdd3Clients;
		public bool stay;
		public bool isInit { get; private set; }

		/// <summary>
		/// Set as a side effect of addKeys and copied into the win and lose results.
		/// </summary>
		private int _keysForStars=0;			//сколько ключей за звезды
		/// <summary>
		/// Counts hpMax activations in this level; free sets it back to zero.
		/// </summary>
		private int _loveModeActivationCounter;
		/// <summary>
		/// Non-null exactly while a heart blast runs, which is what isHeartsBlastActive reports.
		/// </summary>
		private Timer _heartsTimer;
		/// <summary>
		/// Falls from 1 to 0 over the heart blast, as computed in the hpMax tick handler.
		/// </summary>
		private float _heartsProgress;
		/// <summary>
		/// Sent with levelComplete and added to the user's tournament counter when the tournament
		/// lobby is active.
		/// </summary>
		public int tournamentKitchenCounter;
		public int lotteryFish;
		/// <summary>
		/// Set by googleAnalyticsSend when a bonus with id 30206 is chosen; free clears it.
		/// </summary>
		public bool patientGuestsMode;

		/// <summary>
		/// Sets the flag on every device of the given type, so both halves of a double device are
		/// covered; before init has built the item list it does nothing.
		/// </summary>
		public void isDishBurnsOnTechnik(int type, bool value)
		{
			if (_itemsList != null)
				foreach (TItem item in _itemsList)
					if (item is TItemDevice && (item as TItemDevice).itemType == type)
						(item as TItemDevice).isDishBurns = value;
		}
		
		/// <summary>
		/// init reads clip at once, so this must be called first.
		/// </summary>
		public void setClips(MainGameView view)
        {
            clip = view;
        }

		public void init(TMap map, TLocation loc, System.Xml.XmlNode[] listPremium, System.Xml.XmlNode[] listBonuses, string trainingRecipeId, Action<KitchenResult> kitchenCallback)
		{
			// Published before any setup work, and cleared again only in free.
			instance = this;
			this.map = map;
			this.loc = loc;
			this.listPremium = listPremium;
			this.listBonuses = listBonuses;
			this.trainingRecipeId = trainingRecipeId;
			this.onKitchenEvent = kitchenCallback;
			// Starts the level paused; the setter pushes the pause to guests, the player character
			// and existing devices until start sets it false.
			paused = true;
			// A copy is needed because shuffleXML and the training branch change this node, and
			// the shared location XML must stay as it is.
			locXML = this.loc.location.xml.Clone();

			// Boosters are read first so the factors and addTime are in place before any items are
			// created.
			initBoosters();

			// This method only sets patientGuestsMode from the bonus list; it sends nothing.
			googleAnalyticsSend();
			devtodevAnalyticsSend();

			_log.logFormat("map.kitchenID = {0}", map.kitchenID);

			// The setters raise OnChanged, and the same values are then applied to the clip
			// objects directly.
			trainingButtonMcVisible = trainingRecipe;
			trainingTextVisible = false;
			kitchenUIBackShopButtonVisible = false;

            clip.trainingText.gameObject.SetActive(trainingTextVisible);
            clip.trainingButton.gameObject.SetActive(trainingButtonMcVisible);
            clip.backShopButton.gameObject.SetActive(kitchenUIBackShopButtonVisible);

			if (trainingRecipe)
			{
				// Training replaces the whole location with a single guest who orders only the
				// training recipe.
				locXML = XmlDataAdapter.nodeFromText (String.Format ("<location><mans count=\"1\"/><items/><recipes><prod id=\"{0}\"/></recipes></location>", trainingRecipeId));
				var man = XmlDataAdapter.nodeFromText (String.Format ("<man pic=\"{0}\" id=\"{1}\" starttime=\"3\" time=\"2\" timeout=\"60\"/>", _random.Range (0, 4), trainingRecipeId));
				XmlDataAdapter.AppendExternalChild (locXML ["mans"], man);
				KitchenParsingHelper.createProductsIdsForRecipe (trainingRecipeId, _game.products, prodIds, techIds);

                clip.gamePanels.gameObject.SetActive(false);
            }
			else
			{
				// Gathers product and device ids for every prod recipe node of the location.
				KitchenParsingHelper.createProductsIdsForRecipes (XmlDataAdapter.getChildrenOfType (locXML ["recipes"], "prod"), _game.products, prodIds, techIds);
                // Shows loc.id + 1, so location id 0 appears as level 1.
                clip.trainingText.text = app.Game.instance.getText("LEVEL_N") + (loc.id + 1);
			}

            // Zero entries are dropped before devices are built from this list.
            techIds.RemoveAll(x => x == 0);
			mansCount = XmlDataAdapter.getChildrenOfType (locXML ["mans"], "man").Count;
			xmlClientCount = mansCount;
			currentClient = 0;
			possibleToLose = XmlDataAdapter.attrAsInt (locXML ["mans"], "lost", false);
			maxHpCount = XmlDataAdapter.attrAsInt (locXML, "heart", false);

			// Runs after locXML is final, so the monster and unknown ranges come from the location
			// actually being played.
			specialGuests ();

			// Example: 5 guests and no heart attribute give 15; 12 guests give 36, which becomes
			// 30; 0 guests give 0, which also becomes 30.
			if (maxHpCount == 0)
				maxHpCount = mansCount * 3;
			if (maxHpCount < 1 || maxHpCount > 30)
				maxHpCount = 30;
			
			essentialDishNeed = XmlDataAdapter.attrAsInt (locXML ["recipes"], "count", false);
			essentialDishId = XmlDataAdapter.attrAsInt (locXML ["recipes"], "essentialId", false);

			// Hides every child of the items container except "flower_mc" before the level's items
			// are created.
			for (var i=0; i<clip.itemsCount(); i++)
			{
				Transform child = clip.items_getChild (i);
				if (child.name != "flower_mc")
					child.gameObject.SetActive (false);
			}
			
			// Extra devices listed under "special" are added only when the user owns at least one.
			var techXML = locXML ["special"];
			if (techXML != null)
			{
				var nodes = techXML.ChildNodes;
				for (var i = 0; i < nodes.Count; i++)
				{
					var node = nodes[i];
					var id = XmlDataAdapter.attrAsInt (node, "id", false);

					var itemM = _user.items.find(id);
					if (itemM.count <= 0)
						continue;

					techIds.Add (id);
				}
			}

            // Id 20000 is always added, and the checks below exempt it from the missing-device
            // queue and the premium swap.
            techIds.Add(20000);

			_itemsList = new List<TItem>();
			_needItemDev = new List<ItemData>();

			// Ids already handled are skipped, so a device needed by several recipes is built only
			// once.
			var alreadyNeed = new List<int>(techIds.Count);

			for (var i = 0; i < techIds.Count; i++) 
			{
				var id = techIds[i];

				if(alreadyNeed.Contains(id))
					continue;

				alreadyNeed.Add(id);

				Models.MItem itemM = _user.items.find(id);

				TItem item = null;

				// A device the user lacks goes into the queue once if it has a gold or money price
				// or a gift flag; it is still built below.
				if (itemM.code != 20000 && itemM.count <= 0)
				{
	                if (XmlDataAdapter.attrAsInt (itemM.xml, "gold", false) > 0
						|| XmlDataAdapter.attrAsInt (itemM.xml, "money", false) > 0
						|| XmlDataAdapter.attrAsBool (itemM.xml, "gift"))
						{
                        if (_needItemDev.Find(x => x.id == itemM.code) == null)
                        {
							_needItemDev.Add(new itemsLib.ItemData(itemM, _localization));
                        }
					}
				}

				// For user level 10 on location 10, the device is replaced by the highest-id item
				// of the same type found by usePremiumTech.
				if (_user.level == 10 && loc.id == 10 && itemM.code != 20000)
					itemM = usePremiumTech (itemM.type);
				
				if (itemM.isDouble)
				{
					// Double appliances create two devices with slot index 1 and 2; the first is
					// added to _itemsList here, the second is kept in item and added below.
					var index = 0;
					item = newTItemDevice(itemM.code, clip, pressItem, ++index);
					_itemsList.Add(item);
                    item = newTItemDevice(itemM.code, clip, pressItem, ++index);
				}
				else
				{
                    item = newTItemDevice(itemM.code, clip, pressItem);
				}

                // For a double device this compares against the second half, which is the one kept
                // in item.
                if (lastItemDev == null || lastItemDev.itemId != 20001)
                    lastItemDev = item as TItemDevice;

                // Each created item is checked against the per-kitchen decor rules; a decor hidden
                // once stays hidden.
                if (NeedHideDecor0(itemM, item))
                    clip.decor0.gameObject.SetActive(false);

                if (NeedHideDecor1(itemM, item))
                    clip.decor1.gameObject.SetActive(false);

				_itemsList.Add(item);			
			}

			// May queue and build one more device; it runs before the product loop, so that device
			// sits among the devices in _itemsList.
			panPurchase();

			// Records which product ids already had showEffect. Example: prodIds [5, 5, 7] creates
			// three items, and the effect plays on the first 5 and on 7.
			List<int> ids = new List<int> ();
			
			for (int i = 0; i < prodIds.Count; i++)
			{
				var id = this.prodIds[i];
				Models.MItem itemM = _user.items.find(id);
				TItem item = newTItem(itemM.code, clip, pressItem);

				if(!ids.Contains(prodIds[i])){
					ids.Add(prodIds[i]);
					item.showEffect();
				}					

				_itemsList.Add(item);
				
                if (NeedHideDecor0(itemM, item))
                    clip.decor0.gameObject.SetActive(false);

                if (NeedHideDecor1(itemM, item))
                    clip.decor1.gameObject.SetActive(false);
			}
            ids = null;

            // Resolved on every init; free releases it and sets the field to null.
            myPers = _container.Resolve<TMyPers>();
			myPers.init(this.clip);

			// Normal levels create a game GUID and go through showNeedItems and the server;
			// training starts at once with no server call.
			if (!trainingRecipe) {
				_statisticsManagerBriviRio.createGameGUID ();
				showNeedItems ();
				_oldCountGold = loc.getStars ();
				_firstTime = !loc.star0;
			} else {
				start ();
			}

			var goalList = loc.location.getGoldForStars ();
			for (int i = 0; i < goalList.Length; i++) {
				// The float cast prevents integer division. Example: goals [100, 200, 400] with
				// goldForStar3 400 place the markers at 0.25, 0.5 and 1.0 of the bar.
				var goal = (float)goalList [i] / loc.location.goldForStar3;
				var xPoint = Vector3.Lerp (clip.progressMarkersStartPoint.position, clip.progressMarkersEndPoint.position, goal).x;
				clip.starPoints [i].position = new Vector3 (xPoint, clip.starPoints [i].position.y);
			}
        }

        /// <summary>
        /// Returns false once decor0 is inactive; otherwise the decision depends on kitchenID and
        /// on either the item model code or the created item's id.
        /// </summary>
        private bool NeedHideDecor0(MItem itemM, TItem item)
        {
            if (clip.decor0.activeSelf == false)
                return false;

            switch (map.kitchenID)
            {
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    {
                        if (itemM != null && itemM.code == 20052) 
                            return true;
                        if (item != null)
                        {
                            if (item.itemId == 43 || (map.kitchenID == 6 && item.itemId == 12) || (map.kitchenID == 7 && item.itemId == 62))
                                return true;
                        }

                        break;
                    }
                case 2:
                    {
                        if (item != null && item.itemId == 20) 
                            return true;

                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Same pattern as NeedHideDecor0; for most kitchens a model type of 20027 also hides the
        /// decor, not only particular codes.
        /// </summary>
        private bool NeedHideDecor1(MItem itemM, TItem item)
        {
            if(clip.decor1.activeSelf == false)
                return false;

            switch (map.kitchenID)
            {
                case 0:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    {
                        if (itemM != null)
                        {
                            if(itemM.code == 20077 || itemM.code == 2 || itemM.type == 20027 || itemM.code == 20057 || itemM.code == 20052)
                                return true;
                        }

                        if (item != null && ((map.kitchenID == 6 && item.itemId == 16) || (map.kitchenID == 7 && item.itemId == 12) || (map.kitchenID == 4 && item.itemId == 29)))
                            return true;

                        break;
                    }
                case 2:
                case 3:
                    {
                        if (item != null)
                            if (item.itemId == 20 || item.itemId == 18)
                                return true;

                        break;
                    }
            }

            return false;
        }

		/// <summary>
		/// Pauses the heart timer only if it is running and not paused, and resumes it only if it
		/// is paused.
		/// </summary>
		private void pausePanelHandler(bool isPaused)
		{
			if(isPaused){
				if(_heartsTimer!=null && _heartsTimer.isStarted && !_heartsTimer.isPaused)
				{
					_heartsTimer.pause();
				}
			}else{
				if(_heartsTimer!=null && _heartsTimer.isPaused)
				{
					_heartsTimer.resume();
				}
			}
		}

		/// <summary>
		/// Keeps the current arguments, resets the existing items, tears down guests and statics
		/// with free, then builds the level again with the same inputs.
		/// </summary>
		public void restartTrainingRecipe()
		{
			TMap map = this.map;
			TLocation loc = this.loc;
			System.Xml.XmlNode[] listPremium = this.listPremium;
			System.Xml.XmlNode[] listBonuses = this.listBonuses;
			string trainingRecipeId = this.trainingRecipeId;
			Action<KitchenResult> kitchenCallback = onKitchenEvent;
			_itemsList.ForEach ((TItem item) => {
				item.Reset ();
			});
			free (false);
			init (map, loc, listPremium, listBonuses, trainingRecipeId, kitchenCallback);
		}

        /// <summary>
        /// Only the first device of the type completes its result; a second half of a double device
        /// is left as it is.
        /// </summary>
        public void cookDishOnTechnik(int type)
        {
            if (_itemsList == null) 
                return;

            foreach (TItem item in _itemsList)
            {
                TItemDevice device = item as TItemDevice;
                if (device != null && device.itemType == type)
                {
                    device.completeRes();
                    break;
                }
            }
        }

        /// <summary>
        /// Reports the first device of the type; returns false when there is none or before init.
        /// </summary>
        public bool techIsBusy(int type)
        {
            if(_itemsList != null)
            {
                foreach (TItem item in _itemsList)
                {
                    TItemDevice device = item as TItemDevice;
                    if (device != null && device.itemType == type)
                    {
                        return device.busy;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Any passed item with a positive count drops the head of the queue. An empty queue starts
        /// the level; otherwise the new head is raised as RESULT_NEED_ITEM through the init
        /// callback.
        /// </summary>
        public void showNeedItems(MItem mItem = null)
		{
			if (mItem != null && mItem.count > 0)
				CollectionsAdapter.shift (_needItemDev);

			if (_needItemDev == null || _needItemDev.Count < 1) 
			{
				startLevel ();
			}
			else
			{
				_nowNeedItemDev = _needItemDev[0];
				_log.logFormat("NEEDED ITEM: {0}", _nowNeedItemDev.id);	

				_statisticsManagerBriviRio.addTagPlace = "startlevel";
				onKitchenEvent(new KitchenResult { type = "RESULT_NEED_ITEM", needItemData = _nowNeedItemDev});
			}
		}

		private void closeNeedItems()
		{
			var msgBox = _uiManager.showWindow (typeof(TMessageBoxWindow), -1, delegate(Engine.Window sender, object result) {
				toShop ();
			});
			msgBox.setData (new object[3]{_localization["NO_TECHNIK"], _localization["NEED_TECHNIK"] + _nowNeedItemDev.name, null});
			clip.kitchenFinished(new KitchenResult { type = "RESULT_EXIT" });
		}

		private void toShop()
		{
			_uiManager.showWindow (typeof(TNewShopWindow), -1, null);
			_statisticsManagerBriviRio.addTagPlace = "lobby";
		}

		/// <summary>
		/// Stops sounds and updates maps with the last win flag before releasing the player
		/// character, chests and seated guests and resetting TGuest statics.
		/// </summary>
		public void free(bool lose = false)
		{
			var vo = new SoundVO();
			vo.lose = lose;

			app.Game.instance.OnChanged.safeCall("STOP_ALL_SOUNDS", vo, null);
			app.Game.instance.updateMapsLocations (_levelComplete);

			if(myPers!=null)
			{
				myPers.free(null);
				myPers = null;
			}
			// Backwards, since each chest takes itself out of the list when freed.
			for (int i = TGuest.rewardChests.Count - 1; i >= 0; i--) 
			{
				TGuest.rewardChests [i].free ();
			}
			TGuest.rewardChests.Clear ();
			TGuest.gloomMode = false;
			TGuest.showUnknownRecipe = false;
			// placesMask may be null here, so the count falls back to zero.
			int placesCount = (TGuest.placesMask == null) ? 0 : TGuest.placesMask.Length;
			for (int j = 0; j < placesCount; j++)
			{
				TGuest guest = TGuest.placesMask[j];
				if (guest != null)
				{
					guest.free(null);
					TGuest.placesMask[j] = null;
				}
			}
			TGuest.withoutOldJapanese = false;
			TGuest.mansXML = null;
			// Other code reading TKitchen.instance sees no kitchen from this point on.
			instance = null;

			if(_heartsTimer!=null)
			{
				_heartsTimer.stop ();
				_heartsTimer = null;
			}

			_loveModeActivationCounter = 0;

            patientGuestsMode = false;
        }

        /// <summary>
        /// Reads Length on both lists, so listBonuses and listPremium must be non-null here. Their
        /// ids go to the server as one comma list (bonuses first) and into _statisticData for later
        /// statistics.
        /// </summary>
        private void startLevel()
        {
            _statisticData = new StatisticData();
            List<string> itemIds = new List<string>();
            for (int j = 0; j < this.listBonuses.Length; j++)
            {
                itemIds.Add(XmlDataAdapter.attrAsString(this.listBonuses[j], "id"));
                this._statisticData.b.Add(XmlDataAdapter.attrAsInt(this.listBonuses[j], "id", false));
            }
            for (int j = 0; j < this.listPremium.Length; j++)
            {
                itemIds.Add(XmlDataAdapter.attrAsString(this.listPremium[j], "id"));
                this._statisticData.i.Add(XmlDataAdapter.attrAsInt(this.listPremium[j], "id", false));
            }

            var gameGUID = _statisticsManagerBriviRio.getGameGUID();
            _serverFacade.levelStart(showStartAnimations, errorStarlLevel, this.loc.id.ToString(), string.Join(",", itemIds.ToArray()), this.loc.isBonusLevel, gameGUID);
        }

        /// <summary>
        /// Error "112" gets the error popup with the code. Any other error gets a connection
        /// message box whose button calls refreshHandler. Exceptions thrown while showing either
        /// window are logged, not rethrown.
        /// </summary>
        private void errorStarlLevel(string error)
        {
            _log.logErrorFormat("errorStarlLevel: error={0}", error);
            try
            {
                if (error == "112")
                {
                    _uiManager.showWindow(typeof(ErrorPopupWindow), -1, null).setData(new object[]
                    {
                    error
                    });
                    return;
                }
                _uiManager.showWindow(typeof(TMessageBoxWindow), -1, delegate (Engine.Window sender, object result)
                {
                    this.refreshHandler();
                }).setData(new object[]
                {
                _localization["CONNECTION_ERROR"],
                _localization["SERVER_ERROR"],
                _localization["REFRESH"]
                });
            }
            catch (Exception e)
            {
                _log.logException(e);
            }
        }

        private void refreshHandler()
        {
            _log.logWarning("NOT IMPLEMENTED");
        }

        /// <summary>
        /// Records what entering the level cost. A bonus level is charged on the client: money if
        /// it has a price, else gold, else keys (subtracted even when 0). A normal level loads the
        /// user from the server response and records the energy cost.
        /// </summary>
        private void showStartAnimations(object responseData = null)
        {
            JsonData response = (JsonData)responseData;
            StatisticsManagerBriviRio.BuyStat stat;
            if (this.loc.isBonusLevel)
            {
                int price = XmlDataAdapter.attrAsInt(this.loc.location.xml, "money", false);
                if (price != 0)
                {
                    this._user.money -= price;
                    stat = new StatisticsManagerBriviRio.BuyStat { currency = "soft", type = "money", amount = price };
                }
                else
                {
                    price = XmlDataAdapter.attrAsInt(this.loc.location.xml, "gold", false);
                    if (price != 0)
                    {
                        this._user.gold -= price;
                        stat = new StatisticsManagerBriviRio.BuyStat { currency = "soft", type = "gold", amount = price };
                    }
                    else
                    {
                        price = XmlDataAdapter.attrAsInt(this.loc.location.xml, "keys", false);
                        this._user.starKeys -= price;
                        stat = new StatisticsManagerBriviRio.BuyStat { currency = "unlock", type = "keys", amount = price };
                    }
                }
            }
            else
            {
                this._user.update(response);
                // Sends a Google Analytics event when the energy value "u.e" in the response is
                // below 10.
                if ((int)response["u"]["e"] < 10)
                {
                    GoogleAnalytics.sendGa("gameProcess", "noProducts", string.Empty, 0);
                }
                stat = new StatisticsManagerBriviRio.BuyStat { currency = "life", type = "energy", amount = XmlDataAdapter.attrAsInt(this.loc.location.xml, "energy", false) };
            }

            // Statistics are skipped for training recipes; the bonus-level purchase record reuses
            // the cost stat built above.
            if (!this.trainingRecipe)
            {
                app.Game.instance.firstAction(0);
                this.statisticUseItem(this.loc.id.ToString(), CollectionsAdapter.join(this._statisticData.b, ","), CollectionsAdapter.join(this._statisticData.i, ","));
                app.Game.instance.addStatistics("levelStart", new Dictionary<string, object>
                {
                    {
                        "levelId",
                        this.loc.id
                    },
                    {
                        "balanceMoney",
                        this._user.money
                    },
                    {
                        "balanceGold",
                        this._user.gold
                    },
                    {
                        "balanceKeys",
                        this._user.starKeys
                    },
                    {
                        "balanceEnergy",
                        this._user.energy
                    },
                    {
                        "isBonus",
                        this.loc.isBonusLevel ? 1 : 0
                    }
                }, true);
                this._statisticsManagerBriviRio.addLevelStartStatistics();
                this._statisticsManagerBriviRio.addExpendedItem(stat);
                this.statisticUseItemBriviRio(CollectionsAdapter.join(this._statisticData.b, ","), CollectionsAdapter.join(this._statisticData.i, ","));
                if (this.loc.isBonusLevel)
                {
					this._statisticsManagerBriviRio.addTagPlace = "lobby";
                    StatisticsManagerBriviRio.BuyStat bonusLevelStat = new StatisticsManagerBriviRio.BuyStat
                    {
                        currency = "bonus",
                        type = "bonus_level",
                        amount = 1
                    };
                    this._statisticsManagerBriviRio.addBuyingStatistics(stat, new StatisticsManagerBriviRio.BuyStat[]
                    {
                        bonusLevelStat
                    }, false);
                }
            }
            // A null premium list becomes an empty array and leaves _listItemsEvents null, so no
            // bonus animation is shown.
            if (this.listPremium != null)
            {
                this._listItemsEvents = CollectionsAdapter.concat<System.Xml.XmlNode>(this.listPremium, this.listBonuses);
            }
            else
            {
                this.listPremium = new System.Xml.XmlNode[0];
            }
            // When set, the goals popup comes first and its result is passed on to showAllEvents.
            if (TKitchen.startWithGoals)
            {
                this._uiManager.showWindow(typeof(LevelGoalsPopup), -1, delegate (Engine.Window sender, object res)
                {
                    this.showAllEvents(res);
                });
                return;
            }
            this.showAllEvents(null);
        }

        /// <summary>
        /// Skips the animation when there are no items or the user is below level 14. Either way
        /// the list is cleared, so the animation shows at most once per start.
        /// </summary>
        private void showAllEvents(object e = null)
        {
            if (this._listItemsEvents == null || this._listItemsEvents.Length == 0 || this._user.level < 14)
            {
                this.start(null);
                this._listItemsEvents = null;
                return;
            }
            this._uiManager.showWindow(typeof(BonusElementAnimationWindow), -1, delegate (Engine.Window sender, object res)
            {
                this.start(res);
            }).setData(new object[]
            {
                this._listItemsEvents
            });
            this._listItemsEvents = null;
        }

        /// <summary>
        /// Resets progress and gold, points TGuest's completion callback at locationComplete, seats
        /// the guests and unpauses the level, which restarts the pausable parts.
        /// </summary>
        private void start(object e = null)
        {
            TKitchen.progress = new Progress
            {
                m = this.map.id,
                g = 0,
                t = 0,
                p = 0,
                c = 0,
                i = new Dictionary<string, int>(),
                time = this._time.getTimer(),
				loserClients = 0,
				burnDishes = 0
            };
            this.gold = 0;
            TGuest.onComplete = new Action(this.locationComplete);
            TGuest.resetGuestsCounter();
            // Uses the "count" attribute of the mans node, not the number of man children; above 4
            // the "mans_5" template is copied.
            TGuest.mansXML = ((XmlDataAdapter.attrAsInt(this.locXML["mans"], "count", false) > 4) ? this._gameXML["mans_5"].Clone() : this._gameXML["mans"].Clone());
            TGuest.clearPlacesMask();
            // shuffleXML changes locXML's mans node in place, so later showGuestsList calls read
            // the shuffled order.
            TGuest.showGuestsList(this.clip, shuffleXML(this.locXML["mans"]), pressItem, false, "TKitchen.start", _container);
            paused = false;
            if (TTimeCounter.win != null)
            {
                TTimeCounter.win.setLevelType(loc.doorType);
                TTimeCounter.win.start();
            }
        }

        /// <summary>
        /// Training levels end here with no result. A win needs goldForStar1, fewer lost visitors
        /// than the limit and enough essential dishes. Example: 320 gold against 300 with 2 lost
        /// out of 2 allowed fails because 2 &lt; 2 is false.
        /// </summary>
        private void locationComplete()
        {
            if (this.trainingRecipe)
            {
                return;
            }

			this._levelComplete = (this.gold >= this.loc.location.goldForStar1);
            if (this.possibleToLose != 0)
            {
                this._levelComplete = (this._levelComplete && this.visitorsLost < this.possibleToLose);
            }
            if (this.essentialDishNeed != 0)
            {
                this._levelComplete = (this._levelComplete && this.essentialDishCount >= this.essentialDishNeed);
            }
            bool isTimedLevel = XmlDataAdapter.attrAsInt(this.loc.location.xml, "time", false) > 0;
            // A failed timed level offers extra time once, and only when no time booster was used;
            // the continuation window then takes over.
            if (!this._levelComplete && !this._askAddTime && this.addTime <= 0 && isTimedLevel)
            {
                this._askAddTime = true;
                this.currentFood = null;
                Window addTimeWindow = _uiManager.showWindow(typeof(TContinuationWindow), -1, null);
                ((ITContinuationModel)addTimeWindow.model).setData(true);
                return;
            }
            // A failed untimed level offers three more guests once, unless stay is set.
            if (!this._levelComplete && !this.askAdd3Clients && !isTimedLevel && !this.stay)
            {
                this.askAdd3Clients = true;
                Window addClientsWindow = _uiManager.showWindow(typeof(TContinuationWindow), -1, null);
                ((ITContinuationModel)addClientsWindow.model).setData(false);
				return;
            }

			// Arguments are evaluated in order, so addKeys sets _keysForStars before the request
			// is sent; the reply goes to onSaveDataAndCheckAnimation.
			_serverFacade.levelComplete (
				onSaveDataAndCheckAnimation, 
				errorStarlLevel, 
				this.loc.id.ToString(), 
				this.gold, 
				this._levelComplete, 
				_user.updateTask (TKitchen.progress), 
				this.loc.isBonusLevel, 
				Json.ToJson (addKeys (), false, false), 
				tournamentKitchenCounter, 
				lotteryFish
			);

            if (TTournamentLobby.active)
            {
                _user.tournamentGameCounter += tournamentKitchenCounter;
            }
		}

		/// <summary>
		/// Reports a forced loss with negative gold shown as 0. The success callback,
		/// errorLevelData, does nothing with the reply.
		/// </summary>
		public void locationFailed()
		{
			_serverFacade.levelComplete (
				errorLevelData, 
				errorStarlLevel, 
				this.loc.id.ToString(), 
				this.gold < 0 ? 0 : this.gold, 
				false, 
				_user.updateTask (TKitchen.progress), 
				this.loc.isBonusLevel, 
				Json.ToJson (addKeys (), false, false), 
				tournamentKitchenCounter, lotteryFish);

            if (TTournamentLobby.active)
            {
                _user.tournamentGameCounter += tournamentKitchenCounter;
            }
        }

		private void errorLevelData(object serverObj = null)
		{}

		/// <summary>
		/// Stores the server reply. A win first plays the happy-character animation and opens the
		/// level-complete popup; a loss goes straight to onMapEndData.
		/// </summary>
		public void onSaveDataAndCheckAnimation(object data)
		{
			this._locCompleteServerObject = (JsonData)data;
			if (this._levelComplete)
			{
				this.myPers.showHappyPers(delegate
				{
					_uiManager.showWindow(typeof(LevelCompletePopup), -1, null);
				});
				return;
			}
			this.onMapEndData();
		}

		/// <summary>
		/// Forces a three-star win; bonusNode and the empty item list have no effect on the
		/// result.
		/// </summary>
		public void CheatLevelWin()
		{
			gold = loc.location.goldForStar3;

			XmlElement bonusNode = null; 

			if (loc.isBonusLevel)
			{
				XmlNode bonusLevelNode = XmlDataAdapter.findChild(Server.LocalServer.instance.gameXML["bonusLevels"], delegate(XmlNode x)
				{
					return XmlDataAdapter.attrAsInt(x, "id", false) == this.loc.id;
				});

				bonusNode = bonusLevelNode["bonus3"];
			}
			else
				bonusNode = loc.location.xml["bonus"];

			List<MItem> items = new List<MItem>();
			app.Game.instance.user.items.add(items);

			// Meets the essential-dish requirement so the win test in locationComplete passes.
			if (essentialDishId > 0)
				essentialDishCount = essentialDishNeed;

			locationComplete();
		}

		/// <summary>
		/// With zero gold the win test fails wherever goldForStar1 is positive, so the continuation
		/// offers may still appear before anything is sent.
		/// </summary>
		public void CheatLevelLose()
		{
			gold = 0;
			locationComplete();
		}

		/// <summary>
		/// Stars come from the server's "s" field, or 0. Nonzero gold updates the level record and
		/// adds the gold to the user. Below user level 9 any stars move straight to the next level;
		/// that return leaves progress set.
		/// </summary>
		public void onMapEndData()
		{
			int stars = (_locCompleteServerObject != null && JsonDataAdapter.hasOwnProperty(_locCompleteServerObject,"s"))
                ? (int)_locCompleteServerObject["s"]
                : 0;

			if(gold != 0)
			{
				if (loc.isBonusLevel)
					_user.updateBonusLevel(loc.location, gold, stars);
				else
					_user.updateLevel(loc.location, gold, stars);

				_user.gold += gold;
			}

			_user.update(_locCompleteServerObject);

			if (_user.level < 9 && stars > 0)
			{
				FinishLevelWindow.calculateBonus(loc, stars, _firstTime, _keysForStars, gold);

				clip.kitchenFinished(new KitchenResult { type = "RESULT_WIN_AND_GO_TO_NEXT", map = map, loc = map.getLevel(loc.id + 1) });
				return;
			}
			else if (_levelComplete)
			{
				clip.kitchenFinished(new KitchenResult
				{
					type = "RESULT_WIN",
					map = map,
					loc = loc,
					stars = stars,
					firstTime = _firstTime,
					checkEssentialDish = essentialDishCount >= essentialDishNeed,
					addKeys = _keysForStars,
					oldStarsCount = _oldCountGold,
					gold = progress.g
				});
			}
			else
			{
				clip.kitchenFinished(new KitchenResult
				{
					type = "RESULT_LOSE",
					map = map,
					loc = loc,
					stars = stars,
					firstTime = _firstTime,
					checkEssentialDish = essentialDishCount >= essentialDishNeed,
					addKeys = _keysForStars,
					oldStarsCount = _oldCountGold,
					gold = progress.g,
					tournamentCount = tournamentKitchenCounter
				});
			}

			progress = null;
		}

		/// <summary>
		/// Keys match newly earned stars. Example: 0 stars before and 2 now give {"30900": 2}. 1
		/// before and 3 now give 2. 2 before and 2 now give an empty dictionary and leave
		/// _keysForStars unchanged.
		/// </summary>
		Dictionary<string, int> addKeys()
		{
			Dictionary<string, int> starKeys = new Dictionary<string, int> ();

			if (_oldCountGold == 0){
				starKeys["30900"] = loc.location.getStarsByGold (gold);
				_keysForStars = loc.location.getStarsByGold (gold);
			}		
			else if (loc.location.getStarsByGold (gold) - _oldCountGold > 0){
				starKeys["30900"] = loc.location.getStarsByGold (gold) - _oldCountGold;
				_keysForStars = loc.location.getStarsByGold (gold) - _oldCountGold;
			}
			
			return starKeys;
		}

		/// <summary>
		/// Only for user level 10's counterpart rule here, level 3 on location 3: if the user lacks
		/// item 20008, it is queued as missing and its device is built anyway.
		/// </summary>
		private void panPurchase()
		{
			if (_user.level == 3 && loc.id == 3) 
			{
				Models.MItem itemM = _user.items.find (20008);
				if (itemM.count > 0)
					return;
				
				_needItemDev.Add(new itemsLib.ItemData(itemM, _localization));
				_itemsList.Add(newTItemDevice(itemM.code, clip, pressItem));
			}
		}

		/// <summary>
		/// Scans every game item node of the given type and keeps the model with the highest id, so
		/// ids 12, 15 and 14 give 15. Returns null when no item has that type.
		/// </summary>
		public Models.MItem usePremiumTech(int itemCode)
		{
			Models.MItem lastItm = null;
			XmlDataAdapter.foreachChild (this._gameXML["items"], delegate (XmlNode itemXML) {
				if (XmlDataAdapter.attrAsInt (itemXML, "type", false) == itemCode) 
				{
					var itemId = XmlDataAdapter.attrAsInt (itemXML, "id", false);
					if (lastItm == null || itemId > lastItm.code)
						lastItm = _user.items.find (itemId);
				}
			}, "item");

			return lastItm;
		}

		public void startMenCounterAnimation()
		{
			_log.logWarning ("NOT IMPLEMENTED");
		}
		
		public void RemoveItemFromMyPersQueue(TInteractiveObject item){
				myPers.RemoveItemFromQueue (item);
		}

		/// <summary>
		/// Ignores a null argument. Guests show their recipes, and the player character walks to
		/// the pressed object unless myPers.complete is set.
		/// </summary>
		private void pressItem(object e = null)
		{
			if (e == null) 
				return;
			
			TInteractiveObject item = (TInteractiveObject)e;
			var guest = item as TGuest;
			if (guest != null)
				guest.showNeedResipies ();
			
			if (myPers.complete == false)
				myPers.moveTo(item);
		}

		public void dishBurned()
		{
			_log.logWarning("NOT IMPLEMENTED");
		}

		/// <summary>
		/// For each monster and unknown node, draws one guest index with from as the lower bound
		/// and to + 1 as the upper bound of _random.Range.
		/// </summary>
		private void specialGuests() 
		{
			var mansList = locXML["mans"];
			
			var monstersList = XmlDataAdapter.getChildrenOfType (mansList, "monster");
			if (monstersList != null) 
			{
				for (var i = 0; i < monstersList.Count; i++) 
				{
					var item = monstersList[i];
					var fromInx = XmlDataAdapter.attrAsInt (item, "from", false);
					var toInx = XmlDataAdapter.attrAsInt (item, "to", false);
					monsterAt.Add(_random.Range (fromInx, toInx + 1));
				}
			}
			
			var unknownsList = XmlDataAdapter.getChildrenOfType (mansList, "unknown");
			if (unknownsList != null) 
			{
				for (var i = 0; i < unknownsList.Count; i++) 
				{
					var item = unknownsList[i];
					var fromInx = XmlDataAdapter.attrAsInt (item, "from", false);
					var toInx = XmlDataAdapter.attrAsInt (item, "to", false);
					unknownAt.Add(_random.Range (fromInx, toInx + 1));
				}
			}
		}

		/// <summary>
		/// Bonuses are applied in list order, so the last bonus with an attribute wins;
		/// dishBurnFactor is read as an integer, cookingFactor as a float.
		/// </summary>
		private void initBoosters()
		{
			int bonusCount = (this.listBonuses == null) ? 0 : this.listBonuses.Length;
			for (int i = 0; i < bonusCount; i++)
			{
				System.Xml.XmlNode bonus = this.listBonuses[i];
				if (XmlDataAdapter.hasOwnProperty(bonus, "dishBurnFactor"))
				{
					this.dishBurnFactor = (float)XmlDataAdapter.attrAsInt(bonus, "dishBurnFactor", false);
				}
				if (XmlDataAdapter.hasOwnProperty(bonus, "time"))
				{
					this.addTime = XmlDataAdapter.attrAsInt(bonus, "time", false);
				}
				if (XmlDataAdapter.hasOwnProperty(bonus, "cookingFactor"))
				{
					this.cookingFactor = XmlDataAdapter.attrAsFloat(bonus, "cookingFactor");
				}
			}
		}

		/// <summary>
		/// Sends one Item_select event with premium ids, then bonus ids, and the 1-based level
		/// number; nothing is sent when both lists are empty.
		/// </summary>
		private void devtodevAnalyticsSend()
		{
			System.Collections.Generic.List<string> itemIds = new System.Collections.Generic.List<string>();

			if (listPremium != null)
				for (int i = 0; i < listPremium.Length; i++)
					itemIds.Add(XmlDataAdapter.attrAsString(this.listPremium[i], "id"));

			if (listBonuses != null)
				for (int i = 0; i < listBonuses.Length; i++)
					itemIds.Add(XmlDataAdapter.attrAsString(this.listBonuses[i], "id"));
					
			if (itemIds.Count > 0)
			{
				CustomEventParams eventData = new CustomEventParams();
                eventData.AddParam("Item_id", string.Join(",", itemIds.ToArray()));
                eventData.AddParam("Level_number", this.loc.id + 1);
                DevToDevController.instance.customEvent ("Item_select", eventData);
			}
		}

		private void googleAnalyticsSend()
		{
			for (int i = 0; i < this.listBonuses.Length; i++)
			{
				System.Xml.XmlNode bonus = this.listBonuses[i];
				if (XmlDataAdapter.attrAsInt(bonus, "id", false) == 30206)
				{
					this.patientGuestsMode = true;
				}
			}
		}
		/// <summary>
		/// Any non-empty recipe id makes the level a training run.
		/// </summary>
		public bool trainingRecipe
		{
			get
			{
				return !string.IsNullOrEmpty (trainingRecipeId);
			}
		}

        public static List<string> trainingComplete = new List<string>(); 
		/// <summary>
		/// OnChanged fires only on a real change, but setPause runs on every assignment, so setting
		/// the same value applies it again to everything pausable.
		/// </summary>
		public bool paused
		{
			get
			{
				return this._paused;
			}
			set
			{
				if (this._paused != value)
				{
					bool oldValue = this._paused;
					this._paused = value;
					OnChanged.safeCall(field_paused, oldValue, this._paused);
				}
				this.setPause();
			}
		}

		/// <summary>
		/// Applies the pause to the player character, all guests, the heart timer, every device and
		/// the magician timer; on resume the magician timer is restarted with start.
		/// </summary>
		private void setPause()
		{
			if (this.myPers != null)
			{
				this.myPers.pause(this._paused);
			}
			TGuest.allGuestsPause(this._paused);

			pausePanelHandler (_paused);
			if (this._itemsList != null)
			{
				for (int i = 0; i < this._itemsList.Count; i++)
				{
					TItem item = this._itemsList[i];
					TItemDevice device = item as TItemDevice;
					if (device != null)
					{
						device.pause(this._paused);
					}
				}
			}
			if (this._paused)
			{
				if (this.timer != null)
				{
					this.timer.stop();
				}
			}
			else if (this.timer != null)
			{
				this.timer.start();
			}
		}
		/// <summary>
		/// Unlike paused, these setters raise OnChanged on every assignment, even when the value is
		/// unchanged.
		/// </summary>
		public bool trainingButtonMcVisible
		{
			get
			{
				return this._trainingButtonMcVisible;
			}
			set
			{
				bool oldValue = this._trainingButtonMcVisible;
				this._trainingButtonMcVisible = value;
				this.OnChanged.safeCall(TKitchen.field_trainingButtonMcVisible, oldValue, this._trainingButtonMcVisible);
			}
		}
		public bool trainingTextVisible
		{
			get
			{
				return this._trainingTextVisible;
			}
			set
			{
				bool oldValue = this._trainingTextVisible;
				this._trainingTextVisible = value;
				this.OnChanged.safeCall(TKitchen.field_trainingTextVisible, oldValue, this._trainingTextVisible);
			}
		}
		public bool kitchenUIBackShopButtonVisible
		{
			get
			{
				return this._kitchenUIBackShopButtonVisible;
			}
			set
			{
				bool oldValue = this._kitchenUIBackShopButtonVisible;
				this._kitchenUIBackShopButtonVisible = value;
				this.OnChanged.safeCall(TKitchen.field_kitchenUIBackShopButtonVisible, oldValue, this._kitchenUIBackShopButtonVisible);
			}
		}

		/// <summary>
		/// Nothing is recorded when both lists are empty, and each list key is added only when its
		/// list is not empty.
		/// </summary>
		private void statisticUseItem(string locationId, string boosters, string items)
		{
			if (boosters.Length + items.Length == 0)
            {
                return;
            }
			System.Collections.Generic.Dictionary<string, object> useItemStat = new System.Collections.Generic.Dictionary<string, object>();
			useItemStat.Add("levelId", locationId);
			if (boosters.Length != 0)
			{
				useItemStat.Add("boosters", boosters);
			}
			if (items.Length != 0)
			{
				useItemStat.Add("ingredients", items);
			}
			useItemStat.Add("isBonus", this.loc.isBonusLevel ? 1 : 0);
			app.Game.instance.addStatistics("useItem", useItemStat, false);
		}

		/// <summary>
		/// Joins both lists and records one expended item per id. Example: "3,5" and "9" give
		/// "3,5,9" and three records. Each id must parse as an integer.
		/// </summary>
		private void statisticUseItemBriviRio(string boosters, string items)
		{
			if (boosters.Length + items.Length == 0)
			{
				return;
			}
			string joinedIds = string.Empty;
			if (boosters.Length != 0)
			{
				joinedIds = boosters;
			}
			if (items.Length != 0)
			{
				joinedIds = ((joinedIds.Length != 0) ? (joinedIds + "," + items) : items);
			}
			string[] ids = joinedIds.Split(new char[]
			{
				','
			});
			for (int i = 0; i < ids.Length; i++)
			{
				StatisticsManagerBriviRio.BuyStat stat = new StatisticsManagerBriviRio.BuyStat
				{
					currency = "booster",
					type = "booster_" + ids[i],
					amount = 1
				};
				string subtype = this._statisticsManagerBriviRio.checkItemSubtype(int.Parse(ids[i]));
				if (subtype != null)
				{
					stat.subtype = subtype;
				}
				this._statisticsManagerBriviRio.addExpendedItem(stat);
			}
		}

		/// <summary>
		/// Returns the node untouched when shuffle is "false". Otherwise it removes all children
		/// and adds them back: men in random order, then monsters, then unknowns. Other child types
		/// are dropped, and the node is changed in place.
		/// </summary>
		public XmlNode shuffleXML(XmlNode xml)
		{
			if (XmlDataAdapter.attrAsString(this.locXML["mans"], "shuffle") == "false")
			{
				return xml;
			}

			List<XmlNode> mans = XmlDataAdapter.getChildrenOfType (xml, "man");
			List<XmlNode> monsters = XmlDataAdapter.getChildrenOfType (xml, "monster");
			List<XmlNode> unknown = XmlDataAdapter.getChildrenOfType (xml, "unknown");

			XmlNode shuffled = xml;
			while (shuffled.ChildNodes.Count > 0)
				shuffled.RemoveChild (shuffled.ChildNodes [0]);

			int mansCount = mans.Count;
			for (int i = 0; i < mansCount; i++)
			{
				int target;
				// Первый посетитель всегда обычный, если pic="-1"
				if (i == 0 && XmlDataAdapter.attrAsInt(mans[0], "pic", false) == -1) {
					target = 0;
				} else {
					target = _random.Range (0, mans.Count);
				}

				shuffled.AppendChild (mans [target]);
				mans.RemoveAt (target);
			}
			
			for (int i = 0; i < monsters.Count; i++)
				shuffled.AppendChild (monsters [i]);
			for (int i = 0; i < unknown.Count; i++)
				shuffled.AppendChild (unknown [i]);
				
			return shuffled;
		}


		/// <summary>
		/// Restarts the level timer with 15 units, seats guests from the mans list again and takes
		/// one of item 30201 from the user.
		/// </summary>
		public void addTimeHandler()
		{
			var item = _gameXML.getItem (30201);

			TTimeCounter.win.timeLeft = 0;
			TTimeCounter.win.time = 15;
			TTimeCounter.win.finished = false;
			TTimeCounter.win.start();

			TGuest.showGuestsList(clip, locXML["mans"], pressItem, true, "TKitchen.addTimeHandler", _container);

			app.Game.instance.user.items.find(XmlDataAdapter.attrAsInt(item, "id", false)).count--;
		}

		/// <summary>
		/// Allows three more guests and clears monsterAt so they carry no monsters. Example: limit
		/// 2 with 2 lost raises the limit to 5, but no guests are shown because the limit had been
		/// reached.
		/// </summary>
		public void additionalClients()
		{
			this.xmlClientCount += 3;
			this.mansCount = 3;
			this.monsterAt = new System.Collections.Generic.List<int>();
			if (this.possibleToLose <= 0)
			{
				TGuest.showGuestsList(this.clip, locXML["mans"], pressItem, true, "TKitchen.additoonalClients first", _container);
			}
			else
			{
				bool limitReached = this.visitorsLost >= this.possibleToLose;
				this.possibleToLose += 3;
				if (!limitReached)
				{
					TGuest.showGuestsList(this.clip, locXML["mans"], pressItem, true, "TKitchen.additoonalClients second", _container);
				}
			}
		}
        
		//hpMax
		public void hpMax(TGuest hpGuest = null)
		{
			// Returns at once while any heart mode is active. Otherwise it starts a timer of 1000
			// ticks of 25; after 250 ticks heartsProgress is 0.75. On completion it resets the
			// guests and clears the timer, which ends isHeartsBlastActive.
			if (lovedYou)return;

			_tSounds.PlaySound(SoundConstants.BOOSTER_HEART_BLUST, 0, true, 1f);

			lovedYou = true;
			_loveModeActivationCounter++;

			//give hpMax to other mans
			for (int i = 0; i < TGuest.placesMask.Length; i++)
			{
				TGuest guest = TGuest.placesMask [i];
                if (guest != null && guest != hpGuest && guest.activeClient)
				{
					guest.loveYou();
				}
			}

			_heartsProgress = 1f;

			int timerTickInterval = 25;
			int ticks = LOVE_MODE_DURATION / timerTickInterval;

			_heartsTimer = _timersManager.createTimer (timerTickInterval, ticks);
			_heartsTimer.onTimer += delegate(TimerEvent evt) {
				_heartsProgress = 1 - (float)_heartsTimer.currentCount / ticks;
			};
			_heartsTimer.onTimerComplete += delegate(TimerEvent evt) {
				hpMaxReset ();
				_heartsTimer = null;
			};
			_heartsTimer.start ();

            _log.log("Run HeartBlast mode!");
        }

		//reset hp
		private void hpMaxReset()
		{
			this.lovedYou = false;
			this.hpCount = 0;
            int placesCount = (TGuest.placesMask == null) ? 0 : TGuest.placesMask.Length;

			for (int i = 0; i < placesCount; i++)
			{
				TGuest guest = TGuest.placesMask[i];
				if (guest != null && guest.activeClient)
				{
					if (guest.getRecipeState > 0)
					{
						guest.resetLovedMode();
					}
					else
					{
						guest.showRecepies (TimerEvent.TIMER);
					}
				}
			}
		}

		public float heartsProgress { get{ return _heartsProgress; } }
		public bool isHeartsBlastActive { get{ return _heartsTimer != null; }}

		//hpMax magician
		public void hpMaxMagician(int magicianHp,TGuest hpGuest = null)
		{
			if (lovedYou)return;

			lovedYou = true;

			var hearts = -1;
			hearts = magicianHp >= 2 ? magicianHp : hearts;
			hearts = magicianHp > 3 ? 0 : hearts;
            //give hpMax to other mans

            for (int i = 0; i < TGuest.placesMask.Length; i++)
            {
                TGuest guest = TGuest.placesMask[i];
                if (guest != null && guest != hpGuest && guest.activeClient)
					guest.magicianHeartsRecovery (hearts);
            }

			timer = _timersManager.createTimer (1000, LOVE_MODE_DURATION_MAGICIAN);
			timer.onTimerComplete += this.hpMaxMagicianReset;
			timer.start();
        }

		/// <summary>
		/// Clears the timer first so setPause no longer stops or starts it, then resets guests the
		/// same way hpMaxReset does.
		/// </summary>
		private void hpMaxMagicianReset(TimerEvent evt)
		{
			timer = null;

			lovedYou = false;
			for (int i = 0; i < TGuest.placesMask.Length; i++)
			{
				TGuest guest = TGuest.placesMask [i];
				if (guest != null && guest.activeClient)
				{
					if (guest.getRecipeState > 0)
					{
						guest.resetMagicianHearts();
					}
					else
					{
						guest.showRecepies (TimerEvent.TIMER);
					}
				}
			}
		}
        
		/// <summary>
		/// Set by init and cleared by free.
		/// </summary>
		public static TKitchen instance;
		/// <summary>
		/// Callback passed to init; showNeedItems uses it to report a missing device.
		/// </summary>
		private Action<KitchenResult> onKitchenEvent;
		
		/// <summary>
		/// A _double of 0 makes a single device; 1 and 2 are the two halves of a double device.
		/// </summary>
		private TItemDevice newTItemDevice(int id, MainGameView clip = null, Action<object> onPress = null, int _double = 0)
		{
			var d = _container.Resolve<TItemDevice>();
			d.init (id, clip, onPress, _double);
			return d;
		}

		private TItem newTItem(int id, MainGameView clip = null, Action<object> onPress = null, int _double = 0)
		{
			var d = _container.Resolve<TItem>();
			d.init (id, clip, onPress, _double);
			return d;
		}

		/// <summary>
		/// b holds bonus ids and i holds premium ids, both filled by startLevel.
		/// </summary>
		public class StatisticData
		{
			public List<int> b = new List<int>();
			public List<int> i = new List<int>();
		}

		/// <summary>
		/// start sets m to the map id and the other counters to zero; g is what the win and lose
		/// results report as gold.
		/// </summary>
		public class Progress
		{
			public int m;
			public int g;
			public int t;
			public int p;
			public int c;
			public Dictionary<string, int> i;
			public int time;
			public int loserClients;
			public int burnDishes;
		}
	}
}
