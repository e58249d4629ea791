/*
 * Loads the user's social-network friends, asks the game server which of them play, fetches their
 * profiles and sorts them onto the shared user object as app friends or other friends. The chain
 * runs OnFriendsLoaded, allIdsFriends, shuffleNotAppIdsFriends and appFriendsIdLoadHandler, then
 * the server reply handler, then the profile handler. Both the profile handler and the profile
 * request's second callback raise "friendsUpdated" through OnChanged. The chain starts from the
 * friends-loaded event, or at once in the constructor when the user is already logged in.
 * _dataTemp and _serverData carry the id list and the server reply between the callbacks.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Engine;
using Engine.Time;
using Models;
using Net;
using app;
using LitJson;
using utils;
using Social;

namespace ui {
  public class TFriends : ITFriends, IObservable {

    private readonly ISocialManager _socManager;
    private readonly ILog _log;
    private readonly IServerFacade _serverFacade;
    private readonly ITimersManager _timersManager;

    private List<string> _dataTemp;
    private JsonData _serverData;

    /// <summary>
    /// Limit applied when needLimit is true, both to the ids appended and to the list sent to the
    /// server.
    /// </summary>
    public static int MAX_FRIEND_COUNT = 98;

    public System.Action<string, object, object> OnChanged { get; set; }

    private List<string> _app_ids_friends = new List<string>();
    private List<string> _all_ids_friends = new List<string>();
    private bool _isFriendsAsked;

    public TFriends(IServerFacade serverFacade,
                    ITimersManager timersManager,
                    ISocialManager socManager,
                    ILog log) {
      _serverFacade = serverFacade;
      _timersManager = timersManager;
      _socManager = socManager;
      _log = log;

      SocialManager.OnFriendsLoaded += OnFriendsLoaded;

      if(_socManager.isLoggedIn && !_isFriendsAsked) {
        OnFriendsLoaded();
      }
    }

    void OnFriendsLoaded()
    {
      UnityEngine.Debug.Log("[ TFriends ] OnFriendsLoaded");
      _isFriendsAsked = true;
      allIdsFriends(ProfileSocial.getIds());
    }

    /// <summary>
    /// uids is the same list object as _app_ids_friends, so both the resize and the added user id
    /// change that field. The user's own id is added after the server query is built, so the server
    /// never receives it but its profile is still fetched.
    /// </summary>
    void appFriendsIdLoadHandler(List<string> uids, bool needLimit = true) {
      _dataTemp = new List<string>();
      _serverData = null;
      if(uids.Count > MAX_FRIEND_COUNT && needLimit)
        ListUtils.Resize(uids, MAX_FRIEND_COUNT); 
      
      var cleanIds = cleanUpUIds(uids);
      // Only all-digit ids are sent to the server; for example ["123","abc","45"] becomes
      // "123,45".
      var validIds = string.Join(",", cleanIds.ToArray());
      OnlineChecker.checkOnline(() => _serverFacade.friendsGet(appFriendsServerResponceHandler, appFriendsLoadHandler, validIds));
      if(!uids.Contains(_socManager.socialNetwork.getUserId()))
        uids.Add(_socManager.socialNetwork.getUserId());
      _dataTemp.AddRange(uids);
    }

    private List<string> cleanUpUIds(List<string> uids) {
      var cleanIds = new List<string>();
      for(int i = 0; i < uids.Count; i++) {
        if(digitsOnly(uids[i]))
          cleanIds.Add(uids[i]);
      }
      return cleanIds;
    }

    private void appFriendsServerResponceHandler(object data) {
      var friends = (JsonData)data;
      _serverData = friends;
      // Profiles are requested for every kept id, including non-digit ones that the server never
      // saw.
      _socManager.socialNetwork.getProfiles(_dataTemp, appFriendsProfilesRecponceHandler, () => {
        WindowModelHelper.safeCall(OnChanged, "friendsUpdated", true);
      });
    }

    private void appFriendsProfilesRecponceHandler(object data) {
      var friends = (JsonData)data;
      Game.instance.user.appFriends = new List<BaseUser>();
      Game.instance.user.noAppFriendsOnline = new List<BaseUser>();
      foreach( JsonData item in friends) {
          // The entry carrying the user's own id initialises the user, and the name and avatar are
          // sent back when needSendName is set.
          if(JsonDataAdapter.hasOwnProperty(item, "id") && (string)item["id"] == _socManager.socialNetwork.getUserId()) {
            Game.instance.user.initialization(item, null);
            if( Game.instance.user.needSendName ) {
              _serverFacade.sendUserNameAndAvatar(null, null, Game.instance.user.firstname, Game.instance.user.bigImageUrl);
            }
          } else {
            BaseUser user = new BaseUser(_log);
            // A friend counts as an app friend only when the server's "f" is an object holding
            // their id. When "f" is an array, every friend goes into noAppFriendsOnline.
            if(!_serverData["f"].IsArray && JsonDataAdapter.hasOwnProperty(_serverData["f"], (string)item["id"])) {
              user.initialization(item, _serverData["f"][(string)item["id"]]);
              Game.instance.user.appFriends.Add(user);
            } else {
              user.initialization(item, null);
              Game.instance.user.noAppFriendsOnline.Add(user);
            }

            // Friend levels are capped one below maxLevelCount; with a maximum of 50, level 57
            // becomes 49.
            if(user.level >= Game.instance.user.maxLevelCount) {
              user.level = Game.instance.user.maxLevelCount - 1;
            }
          }
        }

        appFriendsLoadHandler();
    }

    /// <summary>
    /// Keeps only the ids not already in _app_ids_friends, so repeated loads append only new
    /// friends.
    /// </summary>
    private void allIdsFriends(List<string> data, bool needLimit = true) {
      var data_temp = new List<string>();
      _all_ids_friends.Clear();
      _all_ids_friends = data;

      for(int i = 0; i < _all_ids_friends.Count; i++) {
        int index = _app_ids_friends.IndexOf(_all_ids_friends[i]);
        if(index == -1)
          data_temp.Add(_all_ids_friends[i]);
      }
      shuffleNotAppIdsFriends(data_temp, needLimit);
    }

    private void shuffleNotAppIdsFriends(List<string> data, bool needLimit = true)
    {
      var temp_list = data;
            List<string> aa = new List<string>(MAX_FRIEND_COUNT);
      aa = temp_list;
      // aa is the passed list itself, since the fresh list is replaced at once. The resize target
      // is |known count - MAX_FRIEND_COUNT|; with 10 known ids and 150 new ones it is 88, so the
      // total reaches 98.
      if(aa.Count > MAX_FRIEND_COUNT && needLimit)
        ListUtils.Resize(aa, Mathf.Abs(_app_ids_friends.Count - MAX_FRIEND_COUNT));
      
      // ids refers to the field itself, so the whole accumulated list is what gets limited and
      // sent next.
      _app_ids_friends.AddRange(aa);

      var ids = _app_ids_friends;
      appFriendsIdLoadHandler(ids, needLimit);
    }

    private void appFriendsLoadHandler(object data = null) {
      WindowModelHelper.safeCall(OnChanged, "friendsUpdated", true);
    }

    /// <summary>
    /// An empty id counts as digits only, since All is true on an empty sequence.
    /// </summary>
    private static bool digitsOnly(string s) {

      return s.All(c => c >= '0' &&  c <= '9');
    }
  }
}
