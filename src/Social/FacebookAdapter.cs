/*
 * Implements the social network interface on the Facebook Unity SDK: init, login and logout, Graph
 * API requests for users and friend lists, feed sharing and app requests. SDK callbacks are turned
 * into caller callbacks carrying deserialized FBUserData and friend-list objects, or null or empty
 * values on failure. Friend loading runs as a coroutine on the injected host so that its two
 * requests finish in order, and successful invites are reported to the server through the injected
 * facade.
 */
using Engine;
using Facebook.Unity;
using LitJson;
using Net;
using Social;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using ui;

namespace Social
{
	public class FacebookAdapter : BaseSocialNetwork
	{
		[Inject] ICoroutineHost _coroutineHost;
		[Inject] IServerFacade _serverFacade;
		
		public FacebookAdapter(ICoroutineHost coroutineHost, FlashVars fvars) : base(coroutineHost, fvars)
		{
			_coroutineHost = coroutineHost;
		}
		
		/// <summary>
		/// The callback gets true when the SDK's init-complete delegate runs, and false if FB.Init
		/// throws synchronously.
		/// </summary>
		public override void init(Action<bool> callback)
		{
			try
			{
				FB.Init(
					() =>
					{
						callback(true);
					},
					OnHideUnity
				);
			}
			catch (Exception e)
			{
				Debug.LogFormat("FacebookAdapter :: init | erro{0}", e.ToString());
				
				callback(false);
			}
		}
		
		private void OnHideUnity(bool isGameShown)
		{
			// Stops game time while the SDK reports the game hidden, and restores normal speed
			// once it is shown again.
			Time.timeScale = isGameShown ? 1 : 0;
		}
		
		/**
		 * Возвращает уникальный индекс для соц. сети
		 */
		public override int networkIdPrefix()
		{
			return 2;
		}
		
		public override bool isInitialized()
		{
			return FB.IsInitialized;
		}
		
		public override void activateApp()
		{
			FB.ActivateApp();
		}
		
		public override void reportGameLaunched()
		{
			Debug.Log("FacebookAdapter :: REPORT_GAME_LAUNCHED");
		}
		
		 
		/// <summary>
		/// This method and getAppFriends return the lists cached in ProfileSocial rather than
		/// requesting them, so they stay null until a friend load has stored them.
		/// </summary>
		public override FBInvitableFriendList getFriends()
		{
			return ProfileSocial.fbInvitableFriends;
			
		}
		
		public override FBFriendList getAppFriends()
		{
			return ProfileSocial.fbFriends;
			
		}
		
		public override bool isLoggedIn()
		{
			return FB.IsLoggedIn;
		}
		
		public override void loadFriends(Action<FBFriendList, FBInvitableFriendList> callback)
		{
			_coroutineHost.StartCoroutine(loadFriendsImp(callback));
		}
		
		/// <summary>
		/// Runs the two Graph requests one after the other, waiting on a flag that each SDK
		/// callback sets. It always calls back with non-null list objects: a failed request yields
		/// a new empty list whose data is still null, so callers must check data.
		/// </summary>
		private IEnumerator loadFriendsImp(Action<FBFriendList, FBInvitableFriendList> callback)
		{
			FBFriendList friendList = null;
			FBInvitableFriendList invitableFriends = null;
			
			bool isFinished = false;
			
			FB.API("/me/friends?limit=5000&fields=locale,devices,gender,email,birthday,last_name,first_name,id,currency,installed,picture.type(square).width(100).height(100)", HttpMethod.GET,
				result =>
			{
				if (!string.IsNullOrEmpty(result.Error))
				{
					Debug.LogError(result.Error);
				}
				else
				{
					friendList = JsonMapper.ToObject<FBFriendList>(result.RawResult);
				}
				
				isFinished = true;
			}, null);

			yield return new WaitUntil(() =>
			{
				return isFinished;
			});
			
			// Resetting the flag is needed; otherwise the second wait would pass at once, before
			// the invitable-friends response arrives.
			isFinished = false;
			
			FB.API("/me/invitable_friends?limit=5000&fields=id,first_name,last_name,picture.width(100).height(100)", HttpMethod.GET,
				result =>
			{
				if (!string.IsNullOrEmpty(result.Error))
				{
					Debug.LogError(result.Error);
				}
				else
				{
					invitableFriends = JsonMapper.ToObject<FBInvitableFriendList>(result.RawResult);
				}
				isFinished = true;
			}, null);
			
			yield return new WaitUntil(() =>
			{
				return isFinished;
			});

			if (friendList == null)
			{
				friendList = new FBFriendList();
			}
			if (invitableFriends == null)
			{
				invitableFriends = new FBInvitableFriendList();
			}
			callback(friendList, invitableFriends);
		}
		
		/// <summary>
		/// The callback receives null when the Graph request reports an error. The user id is
		/// inserted into the request path as given.
		/// </summary>
		public override void loadUser(string userid, Action<FBUserData> callback)
		{
			FB.API(string.Format("/{0}?fields=id,name,first_name,last_name,picture.type(square).width(128).height(128)", userid), HttpMethod.GET,
				result =>
			{
				FBUserData user = null;
				
				if (!string.IsNullOrEmpty(result.Error))
				{
					Debug.LogError(result.Error);
				}
				else
				{
					user = JsonMapper.ToObject<FBUserData>(result.RawResult);
				}
				
				callback(user);
			}, null);
		}
		
		public override void loadCurrentUser(Action<FBUserData> callback)
		{
			FB.API("/me?fields=id,name,first_name,last_name,picture.type(square).width(100).height(100)", HttpMethod.GET,
				result =>
			{
				Debug.Log("loadCurrentUser  " + result.RawResult);
				FBUserData user = null;
				if (string.IsNullOrEmpty(result.Error))
				{
					user = JsonMapper.ToObject<FBUserData>(result.RawResult);
				}

				callback(user);
			}, null);
		}
		
		/// <summary>
		/// Success is judged by FB.IsLoggedIn, not by the error text. On success the access token's
		/// user id is stored in the flash vars before the callback runs.
		/// </summary>
		public override void login(Action<bool> callback)
		{
			FB.LogInWithReadPermissions(AppConstants.FB_USER_PERMITIONS, 
				(result) =>
				{
					
					bool isSuccess = false;
					
					if(!string.IsNullOrEmpty(result.Error))
					{
						Debug.Log("FacebookAdapter : login error: " + result.Error);
					}
					
					if(!FB.IsLoggedIn)
					{
						Debug.Log("FacebookAdapter : Login cancelled by Player ");
					}
					else
					{
						_flashVars.setVar(FlashVars.USER_ID, AccessToken.CurrentAccessToken.UserId);
						isSuccess = true;
					}
					
					callback(isSuccess);
				});
		}
		
		public override void logout()
		{
			FB.LogOut();
		}
		
		public override void wallPost(WallPostData data, Action<bool> callback)
		{
			// Only the link from the post data is shared. When not logged in, the callback gets
			// false without any dialog.
			if(FB.IsLoggedIn)
			{
				FB.FeedShare("",
					new Uri(data.link),
					"",

					"",
					"",
					null,
					"",

					(result) =>
					{
					
					if (result.Cancelled)
					{
						callback(false);
					}
					else if (!string.IsNullOrEmpty(result.Error))
					{
						Debug.LogWarning("FacebookAdapter wallPost error: " + result.Error);
						
						callback(false);
					}
					else
					{
						callback(true);
					}

				});
			}
			else
			{
				callback(false);
			}
		}
		
		public override void inviteFriend(Action<bool> callback)
		{
			string title = "Choose friend to invite";
			// Limits the request dialog to people who do not use the app yet.
			List<object> filters = new List<object>(){"app_non_users"};

			FB.AppRequest(title, null, filters, null, null, null, null, (result) =>
			{
				Debug.Log("inviteFriend :: " + result.RawResult);
				
				// The "INVITE" type makes the result also get reported to the server. The callback
				// given to inviteFriend receives whether a request id came back.
				processAppRequestResult(result, "INVITE", (rId, toIds) => { if (callback != null) callback(!string.IsNullOrEmpty(rId)); });
			});
		}
		
		public override void sendNotification(string title, string message, IEnumerable<string> idArray, string type, Action<string, string[]> callback)
		{
			if(type != string.Empty)
			{
				Debug.LogFormat("FacebookAdapter :: sendNotification ({0}) and idArray ({1})", type, idArray.ToArray());
			
				foreach(string iid in idArray)
				{
					Debug.Log(" >> " + iid);
				}
			}
			
			FB.AppRequest(message, idArray, null, null, null,
				"", "", (result) =>
			{
				processAppRequestResult(result, type, callback);
			});
		}
		
		/// <summary>
		/// Reduces an app-request result to a request id and recipients. Cancelled or failed
		/// requests, and results missing a request id or recipient list, give (string.Empty, null);
		/// a full result gives the request id and a copy of the recipients. The callback may be
		/// null.
		/// </summary>
		private void processAppRequestResult(IAppRequestResult result, string type, Action<string, string[]> callback)
		{
			if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
			{
				Debug.LogFormat("FacebookAdapter :: AppRequest Error ({0}) or canceled ({1})", result.Error, result.Cancelled);
				if(callback != null)
				{
					callback.Invoke(string.Empty, null);
				}
			}
			else if(result.RequestID != null
               && result.To != null)
			{
				Debug.LogFormat("FacebookAdapter ::  AppRequest SUCCESS ({0}) or To ({1})", result.RequestID, result.To);
				
				// For invites the server receives JSON like {"to":["id1","id2"],"request":"reqId"}
				// before the callback runs.
				if(type == "INVITE")
				{
					JsonData to = new JsonData();
					to.SetJsonType(JsonType.Array);
					
					JsonData data = new JsonData();
					data.SetJsonType(JsonType.Object);
					
					
					foreach(string s in result.To)
					{
						to.Add(s);
					}
					
					data["to"] = to;
					
					data["request"] = result.RequestID;
					
					_serverFacade.inviteFriendFBRespond(null, null, externalLib.Json.ToJson(data));
				}
				
				if(callback != null)
				{
					callback.Invoke(result.RequestID, new List<string>(result.To).ToArray());
				}
			}
			else if(callback != null)
			{
				callback.Invoke(string.Empty, null);
			}
		}
		
		/// <summary>
		/// Collects app friends first and then invitable friends under one shared counter, so
		/// together they never exceed TFriends.MAX_FRIEND_COUNT: with a cap of 100 and 80 app
		/// friends, at most 20 invitable friends are added. The current user is then appended
		/// unless the same object is already in the list, so the result can hold one entry over the
		/// cap.
		/// </summary>
		public override void getProfiles(List<string> ids, Action<object> completeHandler, Action errorHandler)
		{			
			List<FBUserData> profiles = new List<FBUserData>();
		
			int friendCount = 0;
		
			if(ProfileSocial.fbFriends != null && ProfileSocial.fbFriends.data != null)
			{
				foreach (FBFriendData friendData in ProfileSocial.fbFriends.data)
				{
					friendCount++;
				
					if(friendCount <= TFriends.MAX_FRIEND_COUNT)
					{
						profiles.Add(friendData);
					}
					else
					{
						break;
					}
				}
			}
		
			if(ProfileSocial.fbInvitableFriends != null && ProfileSocial.fbInvitableFriends.data != null)
			{
				foreach (FBFriendData friendData in ProfileSocial.fbInvitableFriends.data)
				{
					friendCount++;
				
					if(friendCount <= TFriends.MAX_FRIEND_COUNT)
					{
						profiles.Add(friendData);
					}
					else
					{
						break;
					}
				}
			}
		
			if(ProfileSocial.userData != null && !profiles.Contains(ProfileSocial.userData))
			{
				profiles.Add(ProfileSocial.userData);
			}
			
			// The profiles are serialized and parsed back, so the handler receives a generic
			// LitJson JsonData array instead of typed objects.
			string dataString = JsonMapper.ToJson(profiles);
			
			JsonData data = JsonMapper.ToObject(dataString);
			completeHandler(data);
		}
	}
}
