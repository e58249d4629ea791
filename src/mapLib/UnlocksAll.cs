/*
 * Keeps the map's unlock points, built from child nodes of an unlocks XML, and edits the user's
 * unlock slot data. Each UnlockLocation is created once per id through addUnlock, and
 * updateUnlocks and updateAvatar pass calls on to them. The xml property must be set before
 * getUnlockXml or addUnlock, since its cached child count bounds the lookup.
 */
using UnityEngine;
using Models;
using Engine;
using utils;
using app;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LitJson;

namespace mapLib {
    public class UnlocksAll : IUnlocksAll {

        readonly ILog _log;
        readonly ICoroutineHost _corutneHost;
        readonly IUIManager _uiManager;

        XmlNode _xml;
        int _xmlUnlocksCount;

        List<UnlockLocation> _unlockLocation;

        public UnlocksAll(ILog log, ICoroutineHost corutneHost, IUIManager uiManager) {
            _log = log;
            _corutneHost = corutneHost;
            _uiManager = uiManager;
        }

        public XmlNode xml {
            get { return _xml; }
            set {
                _xml = value;
                _xmlUnlocksCount = xml.ChildNodes.Count;
            }
        }

        public int xmlUnlocksCount { get { return _xmlUnlocksCount; } }

        /// <summary>
        /// Ids are expected to run from 0 to count - 1; an id at or past the count gives null,
        /// otherwise a clone of the child whose id matches, so edits do not reach the shared XML.
        /// </summary>
        public XmlNode getUnlockXml(int unlock) {
            if (unlock >= xmlUnlocksCount) {
                return null;
            }
            return xml.findChild(x => x.attrAsInt("id") == unlock).Clone();
        }

		public UnlockLocation activedUnlock {
			get {
				if(_unlockLocation == null) {
					return null;
				}
				foreach(var unlock in _unlockLocation) {
					if(unlock != null && unlock.isActived) {
						return unlock;
					}
				}
				return null;
			}
		}

        public void updateAvatar(int idUnlock) {
            foreach(var unlock in _unlockLocation) {
                if (unlock != null && unlock.id == idUnlock) {
                    unlock.refreshAvatar(idUnlock);
                }
            }
        }

		public void updateUnlocks(int userLevel) {
			var len = _unlockLocation != null ? _unlockLocation.Count : 0;
			for(var i = 0; i < len; i++) {
				var unlock = _unlockLocation[i];
				if(unlock != null) {
					unlock.update(xmlUnlocksCount, userLevel);
				}
			}
		}

		public UnlockLocation addUnlock(int value) {
			if(_unlockLocation == null) {
				_unlockLocation = new List<UnlockLocation>();
			}
			
			// Get-or-create: repeated calls with one id return the same object.
			var unlock = _unlockLocation.FirstOrDefault(i => i.id == value);
			if(unlock == null) {
				var newUnlock = new UnlockLocation(value, getUnlockXml(value), this, _uiManager);
				_unlockLocation.Add(newUnlock);
				unlock = newUnlock;
			}
			return unlock;
		}

        /// <summary>
        /// Builds a fresh entry keyed by idLevel with three "0" slots, for example
        /// {"7":["0","0","0"]} for idLevel 7. It is appended when value equals the length of
        /// user.unlocks, or when the entry at value is null.
        /// </summary>
        public void checkDataOpensUnlock(int idLevel, int value) {
            string data = "{ \"idLevel\":[\"0\",\"0\",\"0\"]}";
            data = data.Replace("idLevel", idLevel.ToString());
            var res = JsonMapper.ToObject(data);
            JsonData _openElements = Game.instance.user.unlocks  !=null && value == Game.instance.user.unlocks.Length ? null : Game.instance.user.unlocks[value];
            if (_openElements == null) {
                var adddata = Game.instance.user.unlocks.ToList();
                adddata.Add(res);
                Game.instance.user.unlocks = adddata.ToArray();
            }
        }

        /// <summary>
        /// App friends are searched before non-app friends online; the first uid match gives its
        /// large image URL, and no match gives an empty string.
        /// </summary>
        public string giveAvatarLink(string value) {
            var users = new List<BaseUser>();
            if (Game.instance.user.appFriends != null && Game.instance.user.appFriends.Count > 0) {
                users.AddRange(Game.instance.user.appFriends);
            }
            if (Game.instance.user.noAppFriendsOnline != null && Game.instance.user.noAppFriendsOnline.Count > 0) {
                users.AddRange(Game.instance.user.noAppFriendsOnline);
            }
            for (int i = 0; i < users.Count; i++) {
                if (users[i].uid == value) {
                    return users[i].bigImageUrl;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// True as soon as any slot in any key's list is "0"; an entry with every slot taken, or
        /// with no keys, gives false.
        /// </summary>
        public bool checkBtnBlocked(JsonData value) {
            System.Collections.IDictionary idata = value;
            var iDictKeys = idata.Keys;
            foreach (string key in iDictKeys) {
                var list = (System.Collections.IList)idata[key];
                for (var i = 0; i < list.Count; i++) {
                    JsonData val = value[key][i];
                    var btnSlotAvailable = val.ToString();
                    if (btnSlotAvailable == "0") {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
