/*
 * Works out which users to show as avatars on each building floor. The constructor subscribes to
 * Game.instance.OnChanged. A friendsProgressUpdate event runs searchFriendsProgress, which walks
 * each floor's level range from XML and tags the users at those levels with their floor.
 * setAvatarsInfo then trims the list and publishes it. init must set the floor count first, or no
 * floor is scanned.
 */
using System;
using System.Collections.Generic;
using Engine;
using UnityEngine;
using app;
using Models;
using Zenject;
using System.Xml;
using Xmls;
using utils;

namespace mapLib
{
	public class TBuildingNavigation : IObservable
	{
		[Inject]
		private GameXmlWrapper _gameXml;

		[Inject]
		private ILog _log;

		/// <summary>
		/// Upper bound on the number of avatars published.
		/// </summary>
		private int _avatarsQty = 10;

		private readonly BaseUser _user;

		public const string field_setAvatarsInfo ="setAvatarsInfo";

		public int id;
		public int minLevel;
		public int maxLevel;
		public int bonusLevel;
		private int _currentFloorNum;
		private int _floorsCount;
		private List<BaseUser> _friendsInfo;

		public Action<string, object, object> OnChanged { get; set; }

		public int currentFloorNumber
		{
			get { return this._currentFloorNum; }
		}

		public int floorsCount
		{
			get { return this._floorsCount; }
		}

		public TBuildingNavigation(IMUser user)
		{
			this._user = (BaseUser)user;

			Game game = Game.instance;
			game.OnChanged = (Action<string, object, object>) Delegate.Combine(game.OnChanged,
				new Action<string, object, object>(this.onFriendsProgressUpdate));
		}

		private void onFriendsProgressUpdate(string type, object arg2, object arg3)
		{
			switch (type)
			{
				//необходимо проверить у друзей и себя уровни, и сравнить их c блоками, чтоб подсветить этаж
				case "friendsProgressUpdate":
					this.searchFriendsProgress();
					break;
			}
		}

		public virtual void init(int floorsCount)
		{
			this._floorsCount = floorsCount;
			// The current floor starts at the top, equal to the floor count.
			this._currentFloorNum = this._floorsCount;
		}

		//searchFriendsProgress() - получаем информацию об аватарах друзей (аватар, уровень)
		public void searchFriendsProgress()
		{
			this._friendsInfo = new List<BaseUser>();
			
			for (int i = 0; i < this._floorsCount; i++)
			{

				// Floors are looked up by ids 0 to floorsCount-1; minLevel and maxLevel are
				// overwritten on every floor, so after the loop they hold the last floor's range.
				XmlNode floorXml = this._gameXml["floors"].findChild(x => x.attrAsInt("id") == i);

				this.minLevel = floorXml.attrAsInt("minLevel");
				this.maxLevel = floorXml.attrAsInt("maxLevel");

				//массив аватарок друзей при правильном уровне
				for (int j = this.minLevel; j <= this.maxLevel; j++)
				{
					List<BaseUser> users;

					if (Game.instance.friendsMapProgress.TryGetValue(j.ToString(), out users))
					{
						// Only the first user stored for a level is taken, and that shared object
						// gets its currentFloor set.
						var friend = users[0];
						friend.currentFloor = i;
						_friendsInfo.Add(friend);
					}
					//добавляем себя в набор данных при наших уровнях
					if (Game.instance.user.level == j)
					{
						Game.instance.user.currentFloor = i;
						_friendsInfo.Add(this._user);
					}
				}
			}
			setAvatarsInfo();
		}

		private void setAvatarsInfo()
		{
			var selectArray = _friendsInfo;

			// Over the limit, the earliest non-MUser entries are dropped. For example, 13 entries
			// with one MUser give friendsQty 3, so the first three friends are skipped and the
			// MUser plus nine later friends remain.
			if(_friendsInfo.Count > _avatarsQty)
			{
				selectArray = new List<BaseUser>();
				var friendsQty = _friendsInfo.Count - 10;

				var arrayCount = _friendsInfo.Count;
				for (int i = 0; i < arrayCount; i++)
				{
					if (_friendsInfo[i] is MUser)
					{
						selectArray.Add(_friendsInfo[i]);

					}
					else if(friendsQty == 0)
					{
						selectArray.Add(_friendsInfo[i]);
					}
					else
					{
						friendsQty--;
					}
					
				}
			}
			// The selected list goes in the first value; the second is always null.
			WindowModelHelper.safeCall(OnChanged, field_setAvatarsInfo, selectArray, null);

		}

		public void changePlayerInfo()
		{
		}
	}
}
