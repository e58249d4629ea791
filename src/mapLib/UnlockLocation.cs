/*
 * Model of one unlock gate on the map, identified by id and backed by an XML node whose level
 * attribute gives the level it follows. update re-checks the active unlock against the user's
 * highest open level. It then sends through unlockUpdate whether the gate's arrow should be shown.
 * refreshAvatar forwards an id to listeners through refreshAvatarOnMap.
 */
using Engine;
using System;
using System.Collections;
using System.Xml;
using Zenject;
using UnityEngine;
using app;
using LitJson;
using utils;

namespace mapLib
{
	public class UnlockLocation
	{
		[Inject] private readonly ILog _log;
		
		[Inject] private readonly IUnlocksAll _unlockAll;
		[Inject] private readonly IUIManager _uiManager;
        
		public const string field_unlockUpdate = "unlockUpdate";
        public const string field_unlockClicked = "unlockClicked";
        public const string field_refreshAvatarOnMap = "refreshAvatarOnMap";
		
		private XmlNode _xml;
		private int _id;
		
		public System.Action<string, object, object> OnChanged { get; set; }
		public XmlNode xml { get { return _xml; } }
		public int id { get { return _id; } }
		/// <summary>
		/// True only when the user's level is exactly one above the level attribute: with level 14,
		/// only user level 15 counts.
		/// </summary>
		public bool isActived { get { return XmlDataAdapter.attrAsInt(_xml, "level") + 1 == app.Game.instance.user.level; } }

		public UnlockLocation(int id, XmlNode xml, IUnlocksAll unlockAll, IUIManager uiManager) {
			_id = id;
			_xml = xml;
			_unlockAll = unlockAll;
			_uiManager = uiManager;
		}

		public void update(int postCount, int userLevel) {
			if(_unlockAll.activedUnlock != null)
				_unlockAll.checkDataOpensUnlock(app.Game.instance.user.maxOpenLevelId, _unlockAll.activedUnlock.id);

			WindowModelHelper.safeCall(OnChanged, field_unlockUpdate, null, checkArrowVisible(userLevel));
		}

		public void refreshAvatar(int id) {
			WindowModelHelper.safeCall(OnChanged, field_refreshAvatarOnMap, null, id);
		}

		/// <summary>
		/// Ids past the end of the user's unlock array give false. Only the entry at this id is
		/// scanned, and the arrow shows once any value in it reads "0" and userLevel has reached
		/// the level attribute plus one, e.g. attribute 14 and userLevel 15.
		/// </summary>
		private bool checkArrowVisible(int userLevel)
		{
			if (_id > app.Game.instance.user.unlocks.Length - 1)
			{
				return false;
			}

			for (int i = 0; i < app.Game.instance.user.unlocks.Length; i++)
			{
				if (i == _id)
				{
					IDictionary unlocksPerId = app.Game.instance.user.unlocks[i];

					ICollection keys = unlocksPerId.Keys;
					foreach (string key in keys)
					{
						IList value  = ((IList)unlocksPerId[key]);
						for (int j = 0; j < value.Count; j++)
						{
							JsonData jsonValue = app.Game.instance.user.unlocks[i][key][j];
							string checkValue = jsonValue.ToString();
							if (checkValue == "0")
							{
								if (XmlDataAdapter.attrAsInt(_xml, "level") + 1  <= userLevel)
								{
									return true;
								}
							}
						}
					}
				}
			}

			return false;
		}
	}

}
