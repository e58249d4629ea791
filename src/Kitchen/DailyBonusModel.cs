/*
 * Builds the daily bonus day list from the game XML and grants the current day's reward to the
 * user. setData reads the current day from the JSON and builds the items. It then notifies the
 * presenter through OnChanged, which must already be subscribed. After that it calls the server
 * only when the social network is logged in and saves the local server's user. Closing the window
 * adds the current day's item to the user in both paths, receive and close. receive also clears a
 * stored flag and can post to the wall first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Engine;
using UnityEngine;
using Zenject;
using app;
using kitchenLib.uiLib;
using LitJson;
using Net;
using Server;
using UnityEngine.Serialization;
using utils;
using Social;

namespace Kitchen
{
	public class DailyBonusModel: IDailyBonusModel
	{

		
		[Inject]
		private readonly ILog _log;
        
		[Inject]
		private readonly ILibrary _library;
		
		private readonly IUIManager _uiManager;

		[Inject]
		private readonly IServerFacade _serverFacade;

		[Inject]
		private readonly ISocialManager _socManager;
		
		[Inject]
		private readonly FlashVars _flashVars;

		/// <summary>
		/// Index of today's day, taken from the d field of the bonus JSON.
		/// </summary>
		private int _currentDayId;
		private DailyBonusItemData _currentDayItem;

		private List<DailyBonusItemData> _dailyBonusItems = new List<DailyBonusItemData>();

		private Texture2D defaultTex;
		/// <summary>
		/// Posts the same analytics event whatever flag the wall post reports.
		/// </summary>
		private static Action<bool> onWallPostDone = (bool b) => {
			analytics.DevToDevController.postEvent("typeFbPost10");
		};


		public DailyBonusModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}

		public string error { get; private set; }  

			
		public void init() { }

	

		public Action<string,object, object> OnChanged {
			get;
			set;
		}
		
		public void setData(JsonData dailyBonusData)
		{
			// The d value is read before parseData, since parseData looks up the current day item
			// by it.
			_currentDayId = (int)dailyBonusData["d"];
			parseData();
			WindowModelHelper.safeCall(OnChanged, "initDailyBonus", dailyBonusData, _dailyBonusItems);
			if(_socManager.socialNetwork.isLoggedIn())
			{
				_serverFacade.dailyBonus(null, null);
			}

			SDailyLocation dailyLocation = new SDailyLocation();
			dailyLocation.giveBonus();
			LocalServer.instance.user.save();
		}

		private void parseData()
		{
			XmlNode daysNodes = null;
			// A group whose levelStart..levelEnd range holds the user's level wins and ends the
			// search. If no range matches and the user's level is at or above maxLevelCount, the
			// last group visited is kept.
			XmlNode dailyBonusNodes = Game.instance.gameXML["daily"];
			var groups = dailyBonusNodes.SelectNodes("group");
			foreach(XmlNode node in groups)
			{
				if(Game.instance.user.level >= XmlDataAdapter.attrAsInt(node, "levelStart") && Game.instance.user.level <= XmlDataAdapter.attrAsInt(node, "levelEnd"))
				{
					daysNodes = node;
					break;
				}
				else if(Game.instance.user.level >= Game.instance.user.maxLevelCount)
				{
					daysNodes = node;
				}
			} 
			
			foreach(XmlNode node in daysNodes)
			{
				int id = XmlDataAdapter.attrAsInt(node, "id");
				string item = string.Empty;
				int count = 0;
				// Logged-in players get the item and count attributes, others get the offline
				// variants.
				if(_socManager.socialNetwork.isLoggedIn())
				{
					item = XmlDataAdapter.attrAsString(node, "item");
					count = XmlDataAdapter.attrAsInt(node, "count");
				}
				else
				{
					item = XmlDataAdapter.attrAsString(node, "item_offline");
					count = XmlDataAdapter.attrAsInt(node, "count_offline");
				}
				// Items are appended to the existing list.
				_dailyBonusItems.Add(new DailyBonusItemData{dayId = id, dayItemId = item, dayItemCount = count, dayItemSprite = getSprite(item)});

				
			}

			// Find returns the first item whose id equals the current day, or null when none does.
			_currentDayItem = _dailyBonusItems.Find(x => x.dayId == _currentDayId);

		}

		private Sprite getSprite(string item)
		{
			// The id-prefixed path is tried first, for example id123 for item 123, and the bare
			// item string is used otherwise.
			Sprite rval =  (_library.isPathAvailable("id" + item) ? 
				_library.createObject<Sprite>("id" + item) : _library.createObject<Sprite>(item));
			// When no sprite loads, a warning is logged and a sprite is built from defaultTex with
			// an empty rect.
			if (!rval)
			{
				Debug.LogWarningFormat("DailyBonusModel , getSprite item = {0}", item);
				return Sprite.Create(defaultTex, Rect.zero, Vector2.zero);
			}

			return ItemIcon.getIcon(rval);
		}

		private void onTakeAward(bool isShare)
		{
			if(_socManager.socialNetwork.isLoggedIn())
			{
				// Only when a da entry exists is it overwritten with false and written back
				// asynchronously.
				var daData = (JsonData)LocalDataManager.getDataByKey(string.Empty, "da");
				if(daData != null)
				{
					daData = false;
					Dictionary<string,object> dict = new Dictionary<string, object>{{"da",daData}}; 
					LocalDataManager.asyncDataUpdate(string.Empty, "da", dict);
				}


				if(isShare)
				{
					WallPostData postData = new WallPostData(){
						link = _flashVars.getVar(FlashVars.STAT_URL) + Game.instance.getText("DAILY_BONUS_PUBLISH_HTML_URL_MOBILE"),
						linkDescription = Game.instance.getText("DAILY_BONUS_PUBLISH_TEXT"),
						linkCaption = Game.instance.getText("HEAD_DAILY_BONUS")
					};
					_socManager.socialNetwork.wallPost(postData, onWallPostDone);
				}


			}
			updateUser();
			_uiManager.closeWindow(this, null);

		}

		private void updateUser()
		{
			// money and gold go to their user fields, 30900 goes to starKeys and 30999 to energy.
			// Any other id is parsed as an integer, and the user item with that id gets the count.
			switch(_currentDayItem.dayItemId)
			{
				case "money":
				Game.instance.user.money += _currentDayItem.dayItemCount;
				break;

				case "gold":
				Game.instance.user.gold += _currentDayItem.dayItemCount;
				break;

				case "30900":
				Game.instance.user.starKeys += _currentDayItem.dayItemCount;
				break;

				case "30999":
				Game.instance.user.energy += _currentDayItem.dayItemCount;
				break;

				default:
				Game.instance.user.items.find(System.Convert.ToInt32(_currentDayItem.dayItemId)).count += _currentDayItem.dayItemCount;
				break;
			}
		}

		/// <summary>
		/// Closing also grants the day's reward, the same way receive does.
		/// </summary>
		public void close()
		{
			updateUser();
			_uiManager.closeWindow(this, null);
		}

		public void receive(bool isShare)
		{
			onTakeAward(isShare);
		}
		public void destroy() { }
	}
}
