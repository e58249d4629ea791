/*
 * Backs the window shown before a kitchen level starts. setData takes a StartKitchenData and
 * caches the level id, location id and star gold values. The view then reads recipes, premium
 * items, boosters and per-star rewards from the location XML. Each user action ends in
 * _uiManager.closeWindow with a Result whose type tells the caller what to do next. play first
 * checks money, gold, keys or energy, opening a purchase window and stopping when the player is
 * short. It then sets TKitchen.startWithGoals and runs an energy animation before closing with
 * PLAY. setData must run before any getter or play, since they all read _startKitchenData.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using app;
using DigitalRuby.Tween;
using Engine;
using Engine.Localization;
using itemsLib;
using kitchenLib;
using mapLib;
using Models;
using Net;
using Social;
using UnityEngine;
using utils;
using Xmls;
using Zenject;
using Debug = UnityEngine.Debug;

namespace
Kitchen
{
	public class
	StartLevelModel : IStartLevelModel
	{
		[Inject] readonly 	ISocialManager 		_socManager;
		[Inject] readonly	ILocalization 		_localization;
		[Inject] readonly 	IServerFacade 		_serverFacade;
		[Inject] readonly utils.mwUtils _mwutils;
		[Inject] DiContainer _container;
		[Inject] ILog _log;
		/// <summary>
		/// Set on the first play that starts the energy animation and never cleared, so later play
		/// calls on the same model start no second animation.
		/// </summary>
		bool _isPlayAnimationStarted;
		/// <summary>
		/// Tweens returned by TAddAnimation.addAnimations in play; close hands them to
		/// deleteAnimations.
		/// </summary>
		List<Vector3Tween> _energyAnimationTweens;
		public int level { get; private set; }
		public int location { get; private set; }
		public string challengeUid { get; private set; }
		public string goldForStar1 { get; private set; }
		public string goldForStar2 { get; private set; }
		public string goldForStar3 { get; private set; }
		public System.Action<string, object, object> OnChanged { get; set; }
		StartKitchenData _startKitchenData = null;

		public StartKitchenData
		startKitchenData
		{
			get { return _startKitchenData; }
		}

		readonly IUIManager _uiManager;
		readonly GameXmlWrapper _gameXml;
		readonly IMUser _user;

		/// <summary>
		/// Injected through the constructor; the [Inject] fields above are filled by the container
		/// afterwards, so they are not available inside this constructor.
		/// </summary>
		public StartLevelModel (IUIManager uiManager, GameXmlWrapper gameXML, IMUser user)
		{
			_uiManager = uiManager;
			_gameXml = gameXML;
			_user = user;
		}


		public void
		init ()
		{
		}

		public void
		setData (StartKitchenData startKitchenData)
		{
			_startKitchenData = startKitchenData;
			// level comes from the location's id and location from the map's id.
			level = _startKitchenData.location.id;
			location = _startKitchenData.map.id;
			// Star gold amounts are kept as strings, ready for display.
			goldForStar1 = _startKitchenData.location.location.goldForStar1.ToString ();
			goldForStar2 = _startKitchenData.location.location.goldForStar2.ToString ();
			goldForStar3 = _startKitchenData.location.location.goldForStar3.ToString ();
		}

		public void
		fbLogin (Action<bool> callback)
		{
			_socManager.login (callback);
		}

		public bool isFbConnected { get { return _socManager.isLoggedIn; } }

		/// <summary>
		/// Returns the data items under the location's "recipes" element.
		/// </summary>
		public List<XmlNode> getRecipes ()
		{
			TLocation loc = _startKitchenData.location;
			List<XmlNode> recipes =  TItem.findDataItems (loc.location.xml ["recipes"].ChildNodes);

			// Location id 12 keeps the XML order; any other id sorts ascending by openAt. For
			// example, openAt 5 against 3 gives 2, so the 3 comes first.
			if (loc.id != 12) {
				recipes.Sort (delegate(XmlNode x, XmlNode y) 
					{
						int openX = XmlDataAdapter.attrAsInt (x, "openAt", false);
						int openY = XmlDataAdapter.attrAsInt (y, "openAt", false);
						return openX - openY;
					}
				);
			}
			return recipes;
		}

		/// <summary>
		/// Same as getRecipes but reads the "premium" element, with the same id-12 exception and
		/// openAt ordering.
		/// </summary>
		public List<XmlNode> getPremiumItems ()
		{
			TLocation loc = _startKitchenData.location;
			List<XmlNode> recipes =  TItem.findDataItems (loc.location.xml ["premium"].ChildNodes);
			if (loc.id != 12) {
				recipes.Sort (delegate(XmlNode x, XmlNode y) 
					{
						int openX = XmlDataAdapter.attrAsInt (x, "openAt", false);
						int openY = XmlDataAdapter.attrAsInt (y, "openAt", false);
						return openX - openY;
					}
				);
			}
			return recipes;
		}

		/// <summary>
		/// Builds the booster list from every item whose type attribute is "boost", applying the
		/// filters below in order.
		/// </summary>
		public List<XmlNode> getBoosters ()
		{
			TLocation loc = _startKitchenData.location;
			List<XmlNode> boosters = new List<XmlNode> ();
			List<XmlNode> recipes = _gameXml.getItemsWithTypeAttribute ("boost", false);
			for (int i = 0; i < recipes.Count; i++) {
				var item = recipes [i];

				// Only ids above 30000 pass.
				if (XmlDataAdapter.attrAsInt (item, "id", false) <= 30000)
					continue;

				int level = XmlDataAdapter.attrAsInt (item, "level", false);
				// Boosters above the player's level are dropped.
				if (level > _user.level)
					continue;
				// This is isBonusLevel || level <= loc.id. For a user at level 10 on location 7, a
				// level-8 booster is kept on a bonus level and dropped otherwise.
				if (loc.isBonusLevel || !loc.isBonusLevel && level <= loc.id) {
				
					// A booster with a positive time is dropped when the location's own time is
					// zero or less.
					if (XmlDataAdapter.attrAsInt (item, "time", false) > 0 && XmlDataAdapter.attrAsInt (loc.location.xml, "time", false) <= 0)
						continue;

					boosters.Add (item);
				}
			}
			return boosters;
		}

		/// <summary>
		/// Either opens a purchase window and returns, or goes on toward closing with PLAY. The
		/// Result carries the chosen boosters and premium items.
		/// </summary>
		public void
		play (XmlNode[] boosters, XmlNode[] premium, StartLevelView view)
		{
			XmlNode townHall = _startKitchenData.location.location.xml;

			// Bonus levels check money, gold and star keys against the location XML, in that
			// order. The first shortfall opens its purchase UI and ends the call.
			if (_startKitchenData.location.isBonusLevel) {
				// BankModel.show gets false here and true for the gold shortfall below, after an
				// online check.
				if (Game.instance.user.money < XmlDataAdapter.attrAsInt (townHall, "money", false)) {
					OnlineChecker.checkOnline (() => {
						BankModel.show (false, _uiManager, -1, _serverFacade);
					});

					return;
				}

				if (Game.instance.user.gold < XmlDataAdapter.attrAsInt (townHall, "gold", false)) {
					OnlineChecker.checkOnline (() => {
						BankModel.show (true, _uiManager, -1, _serverFacade);
					});
					return;
				}
				// A star-key shortfall opens the buy popup for item 30900, built as a "pack"
				// ItemData.
				if (Game.instance.user.starKeys < XmlDataAdapter.attrAsInt (townHall, "keys", false)) {
					XmlNode itemXmlNode = Game.instance.gameXML.getItem (int.Parse ("30900"));
					ItemData itemData = new ItemData (itemXmlNode, _localization, "pack");
					buy.Buy buyPopup = _container.Resolve<buy.Buy> ();
					buyPopup.item (itemData);
					return;
				}

			} else {
				// Non-bonus levels need enough energy, unless unlimited energy time remains.
				// Otherwise the TBuyEnergy window opens with closeWin and notEnoughMoney set.
				if (Game.instance.user.energy < XmlDataAdapter.attrAsInt (townHall, "energy", false)
				    && Game.instance.user.unlimitedEnergyTime <= 0) {
					Window buyEnergy = _uiManager.showWindow (typeof(TBuyEnergy), -1);
					((IBuyEnergyModel)buyEnergy.model).closeWin = true;
					((IBuyEnergyModel)buyEnergy.model).notEnoughMoney = true;
					return;
				}

			}

			// TKitchen.startWithGoals must be set before the level starts from the PLAY result.
			checkTutorialAndGoals ();

			_startKitchenData.map.playerZone.isInit = false;
			// The PLAY result is sent only from the animation's completion callback. It therefore
			// depends on TUpPanel.instance existing and on this being the first animated play.
			if (TUpPanel.instance && !_isPlayAnimationStarted)
			{
				_isPlayAnimationStarted = true;
				// Animates from the top panel's energy transform to the play button icon, with the
				// count argument 10, parented under the view.
				_energyAnimationTweens = TAddAnimation.addAnimations(_mwutils, "energyAnimSprite", TUpPanel.instance.energyTransform, view.playButtonIcon.gameObject.transform, 10, view.gameObject.transform,
					() => {
					_uiManager.closeWindow(this, new Result (Result.PLAY, null, boosters, premium));
				});

			}
		}

		/// <summary>
		/// Called from close so the tweens stop when the window is cancelled.
		/// </summary>
		private void deleteEnergyAnimation()
		{
			TAddAnimation.deleteAnimations(_energyAnimationTweens);
		}

		/// <summary>
		/// Decides whether the level starts with goals shown and stores the answer in the static
		/// TKitchen.startWithGoals.
		/// </summary>
		void
		checkTutorialAndGoals ()
		{
			// Defaults to true, so a location code not listed in the switch keeps goals unless a
			// later check clears them.
			bool startWithGoals = true;
			TLocation location = _startKitchenData.location;

			// For each listed location code, goals require that the matching tutorialState key
			// exists and is not an array. A present key whose value is an array counts as not
			// done.
			switch (location.location.code) {
			case 8:
				startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "w1") 
					&& !Game.instance.user.tutorialState ["w1"].IsArray;
				break;
			case 9:
				startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "30202") 
					&& !Game.instance.user.tutorialState ["30202"].IsArray;
				break;
			case 10:
				startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "30200") 
					&& !Game.instance.user.tutorialState ["30200"].IsArray;
				break;
			case 26:
				startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "c7") 
					&& !Game.instance.user.tutorialState ["c7"].IsArray;
				break;
			case 48:
				startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "lc") 
					&& !Game.instance.user.tutorialState ["lc"].IsArray; 
				break;
			case 76:
				startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "c8") 
					&& !Game.instance.user.tutorialState ["c8"].IsArray;
				break;
			case 102:
				startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "ed") 
					&& !Game.instance.user.tutorialState ["ed"].IsArray;
				break;
			case 131:
				startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "c4") 
					&& !Game.instance.user.tutorialState ["c4"].IsArray; 
				break;
			case 215:
				startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "s") 
					&& !Game.instance.user.tutorialState ["s"].IsArray;
				break;
			case 301:
				startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "bb") 
					&& !Game.instance.user.tutorialState ["bb"].IsArray;
				break;
			case 303:
				startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "tm") 
					&& !Game.instance.user.tutorialState ["tm"].IsArray;
				break;
			case 508:
				startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "ld") 
					&& !Game.instance.user.tutorialState ["ld"].IsArray;
				break;
			}

			// The later checks run only while startWithGoals is still true, so the first failing
			// condition decides the result.
			if (startWithGoals) {
				// A location with positive time also requires the "tl" tutorial key.
				if (XmlDataAdapter.attrAsInt (location.location.xml, "time", false) > 0) {
					startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "tl") 
						&& !Game.instance.user.tutorialState ["tl"].IsArray;
				}
				if (startWithGoals) {
					XmlElement special = location.location.xml ["special"];
					if (special != null) {
						XmlNodeList specialList = special.ChildNodes;
						foreach (XmlNode specialData in specialList) {
							// A special entry for item 20052 or 20059 matters only when the player
							// owns that item. It then requires the "cm" or "hp" key respectively.
							if (startWithGoals && XmlDataAdapter.attrAsInt (specialData, "id", false) == 20052
							    && Game.instance.user.items.find (20052).count > 0) {

								startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "cm")
									&& !Game.instance.user.tutorialState ["cm"].IsArray;
							}

							if (startWithGoals && XmlDataAdapter.attrAsInt (specialData, "id", false) == 20059
							    && Game.instance.user.items.find (20059).count > 0) {

								startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "hp")
									&& !Game.instance.user.tutorialState ["hp"].IsArray;
							}
						}
					}
				}

				// Items 30203 and 30205 count once the next level reaches the item's level
				// attribute and the player owns it. For example, maxOpenLevelId 4 and item level 5
				// gives 5 >= 5, so the "30203" key is required.
				if (startWithGoals && Game.instance.user.maxOpenLevelId + 1 >= XmlDataAdapter.attrAsInt (Game.instance.user.items.find (30203).xml, 
					    "level", false) && Game.instance.user.items.find (30203).count > 0) {

					startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "30203")
						&& !Game.instance.user.tutorialState ["30203"].IsArray;
				}
				if (startWithGoals && Game.instance.user.maxOpenLevelId + 1 >= XmlDataAdapter.attrAsInt (Game.instance.user.items.find (30205).xml, 
					    "level", false) && Game.instance.user.items.find (30205).count > 0) {

					startWithGoals = JsonDataAdapter.hasOwnProperty (Game.instance.user.tutorialState, "30205")
						&& !Game.instance.user.tutorialState ["30205"].IsArray;
				}
			}

			// Below user level 8, goals are always off, whatever the tutorial state.
			if (startWithGoals && Game.instance.user.level < 8)
				startWithGoals = false;

			TKitchen.startWithGoals = startWithGoals;
		}

		public void
		shop ()
		{
			_uiManager.closeWindow (this, new Result (Result.SHOP));
		}

		public void
		invite ()
		{
			_socManager.inviteFriend ((bool b) => {
			});
		}

		public void
		tryRecipe (XmlNode model)
		{
			_uiManager.closeWindow (this, new Result (Result.TRY_RECIPE, model));
		}

		public void
		buyPremiumFood (XmlNode model)
		{
			_uiManager.closeWindow (this, new Result (Result.BUY_PREMIUM, model));
		}

		public void
		challengeFriend (string uid)
		{
			// Stored before closing so whoever handles the CHALLANGE result can read challengeUid
			// from the model.
			challengeUid = uid;
			_uiManager.closeWindow (this, new Result (Result.CHALLANGE));
		}

		public void
		close ()
		{
			// Tweens are removed before the window closes with CANCEL.
			deleteEnergyAnimation ();
			_uiManager.closeWindow (this, new Result (Result.CANCEL));
		}

		public void
		destroy ()
		{

		}

		/// <summary>
		/// stars is zero-based. stars 0 reads the "bonus1" element, and stars 2 reads "bonus3".
		/// </summary>
		public List<RewardData> getRewards (int stars)
		{
			List<RewardData> rewards = new List<RewardData> ();
			XmlNode bonus = startKitchenData.location.location.xml ["bonus" + (stars + 1)];
			if (bonus.HasChildNodes) {
				// Each child element becomes an item reward. Its amount is the count attribute, or
				// 1 when the attribute is absent.
				foreach (XmlElement node in bonus.ChildNodes) {
					MItem item = Game.instance.user.items.find (XmlDataAdapter.attrAsInt (node, "id", false));
					// A technic item the player already owns is skipped.
					if (item != null && item.isTechnic && item.count > 0)
						continue;
					rewards.Add (
						new RewardData { 
							type = RewardData.RewardType.Item,
							amount = XmlDataAdapter.hasOwnProperty (node, "count") ? XmlDataAdapter.attrAsInt (node, "count", false) : 1,
							rewardItem = item});
				}
			}
			// Energy, money, gold and keys attributes on the bonus element each add one reward
			// after the items, in that order, and only when their value is positive.
			if (XmlDataAdapter.attrAsInt (bonus, "energy", false) > 0) {
				var count = XmlDataAdapter.attrAsInt (bonus, "energy", false);
				rewards.Add (new RewardData{ type = RewardData.RewardType.Energy, amount = count});
			}

			if (XmlDataAdapter.attrAsInt (bonus, "money", false) > 0) {
				var count = XmlDataAdapter.attrAsInt (bonus, "money", false);
				rewards.Add (new RewardData{ type = RewardData.RewardType.Money, amount = count});
			}

			if (XmlDataAdapter.attrAsInt (bonus, "gold", false) > 0) {
				var count = XmlDataAdapter.attrAsInt (bonus, "gold", false);
				rewards.Add (new RewardData{ type = RewardData.RewardType.Gold, amount = count});
			}
			if (XmlDataAdapter.attrAsInt (bonus, "keys", false) > 0) {
				var count = XmlDataAdapter.attrAsInt (bonus, "keys", false);
				rewards.Add (new RewardData{ type = RewardData.RewardType.Keys, amount = count});
			}
			return rewards;
		}

		/// <summary>
		/// Passed to closeWindow. type is one of the constants, and item, boosters and premium are
		/// filled only by the actions that need them.
		/// </summary>
		public class Result
		{
			public const string
				CANCEL = "RESULT_CANCEL",
				PLAY = "RESULT_PLAY",
				TRY_RECIPE = "RESULT_TRY_RECIPE",
				BUY_PREMIUM = "RESULT_BUY_PREMIUM",
				CHALLANGE = "RESULT_CHALLANGE",
				SHOP = "RESULT_SHOP",
				INVITE = "RESULT_INVITE";
			public readonly string
				type;
			public readonly XmlNode
				item ;
			public readonly XmlNode[]
				premium;
			public readonly XmlNode[]
				boosters;

			public
			Result (string type, XmlNode item = null, XmlNode[] boosters = null, XmlNode[] premium = null)
			{
				this.type = type;
				this.item = item;
				this.premium = premium;
				// A null boosters argument becomes an empty array, so boosters is never null,
				// while premium can stay null.
				this.boosters = boosters == null ? new XmlNode[0] : boosters;
			}
		}
	}
}
