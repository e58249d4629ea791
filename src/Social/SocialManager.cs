/*
 * Coordinates the social network for the rest of the game: it initializes the injected network,
 * logs in and out, loads the current user and friends, and announces results through static
 * events. Coroutines on the injected host wait on network callbacks through local flags. Loaded
 * profiles go into the static ProfileSocial fields and into a static id-keyed user cache that
 * loadUser reads first. Login and logout clear that cache and the friends-loaded flag so that the
 * next user starts fresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Engine;
using Engine.Net;

namespace Social
{
	public delegate void SocialManagerEventHandler();
	
	public class SocialManager : ISocialManager
	{
		[Zenject.Inject]
		private ICoroutineHost _coroutineHost;
		
		[Zenject.Inject]
		private ISocialNetwork _socialNetwork;
		
		private readonly IReachability _reachability;
		
		/// <summary>
		/// Becomes true only when a friend load finishes while OnFriendsLoaded has subscribers;
		/// otherwise a later loadFriends call requests the lists again.
		/// </summary>
		public bool isFriendsLoaded {get; private set;}
		
		/// <summary>
		/// The events are static, so subscribers hear from every SocialManager instance and stay
		/// subscribed until they remove themselves.
		/// </summary>
		public static event SocialManagerEventHandler OnLogin;
		public static event SocialManagerEventHandler OnLogout;
		
		public ISocialNetwork socialNetwork
		{
			get
			{
				return _socialNetwork;
			}
		}
		
		public bool isLoggedIn
		{
			get
			{
				return _socialNetwork.isLoggedIn();
			}
			
			
		}
		
		public string getUserId()
		{
			return _socialNetwork.getUserId();
		}
		
		public static event SocialManagerEventHandler OnFriendsLoaded;
		public static event SocialManagerEventHandler OnLoginError;
		
		public SocialManager(ICoroutineHost coroutineHost, IReachability reachability)
		{
			_coroutineHost = coroutineHost;
			_reachability = reachability;
			
		}
		
		public void init()
		{
			_coroutineHost.StartCoroutine(socialNetworkInit());
		}
		
		public void sendNotification(string title, string message, IEnumerable<string> toIds, string type, Action<string, string[]> callback)
		{
			_socialNetwork.sendNotification(title, message, toIds, type, callback);
		}
		
		/// <summary>
		/// Initializes the network if needed and, when a session already exists, restores it.
		/// Online, it loads the current user and then raises OnLogin. Offline, it logs out through
		/// the network directly, so the cache is kept and OnLogout is not raised.
		/// </summary>
		private IEnumerator socialNetworkInit()
		{
			Debug.Log("[ SocialManager ] socialNetworkInit ");
			
			bool isSocialNetworkInitialized = false;
			
			if(!_socialNetwork.isInitialized())
			{
				bool loading = true;
				
				_socialNetwork.init((bool isSucceeded) =>
				{
					isSocialNetworkInitialized = isSucceeded;
					loading = false;
					
					_socialNetwork.activateApp();
				});
				
				yield return new WaitUntil(() =>
				{
					return !loading;
				});
			}
			else
			{
				isSocialNetworkInitialized = true;
			}
			
			Debug.Log("[ SocialManager ] isSocialNetworkInitialized = " + isSocialNetworkInitialized);
			
			if(!isSocialNetworkInitialized)
			{
				yield break;
			}
			
			Debug.LogFormat("[ SocialManager ] isLoggedIn = {0}, isOnline = {1}, reachability = {2}",
			                _socialNetwork.isLoggedIn(),
			                app.Game.instance.isOnline,
			                _reachability.isOnline()
			               );
			
			if(_socialNetwork.isLoggedIn())
			{
				if(_reachability.isOnline())
				{

					Debug.Log("[ SocialManager ] -> [ INIT CURRENT USER ]");
					
					yield return _coroutineHost.StartCoroutine(initCurrentUser());
					
					if(SocialManager.OnLogin != null)
					{
						SocialManager.OnLogin();
					}

				}
				else
				{
					Debug.Log("[ SocialManager ] -> [ LOG OUT ]");
					_socialNetwork.logout();
					
					yield return new WaitForEndOfFrame();
				}
			}
		}
		
		/*
		 * Method shows FB popup
		 */
		public void login(Action<bool> callback)
		{
			Debug.Log("[ SocialManager ] login ");
			
			OnlineChecker.checkOnline(()=>{
				_coroutineHost.StartCoroutine(loginImp(callback));
			});
		}
		
		/// <summary>
		/// Fails at once when the network is not initialized. The login callback clears the cache
		/// and the friends flag whatever its result. Success is then read from isLoggedIn after
		/// initCurrentUser has finished, so OnLogin listeners see ProfileSocial.userData already
		/// set.
		/// </summary>
		private IEnumerator loginImp(Action<bool> callback)
		{
			if(!_socialNetwork.isInitialized())
			{
				callback(false);
				yield break;
			}
			
			bool isFinished = false;
			
			_socialNetwork.login(
				(isSucceeded) =>
				{
					clearUserCache();
					isFriendsLoaded = false;
					isFinished = true;
				}
			);
			
			yield return new WaitUntil(() =>
			{
				return isFinished;
			});
			
			if(_socialNetwork.isLoggedIn())
			{
				yield return _coroutineHost.StartCoroutine(initCurrentUser());
				
				if(SocialManager.OnLogin != null)
				{
					SocialManager.OnLogin();
				}
				callback.Invoke(true);
			}
			else
			{
				callback.Invoke(false);
				
				if(SocialManager.OnLoginError != null)
				{
					SocialManager.OnLoginError();
				}
			}
		}
		
		public void logout()
		{
			
			_socialNetwork.logout();
			clearUserCache();
			isFriendsLoaded = false;
			
			if(SocialManager.OnLogout != null)
			{
				SocialManager.OnLogout();
			}
		}
		
		/*
		 * set user data in cache/data
		 * */
		private IEnumerator initCurrentUser()
		{
			// Stores whatever loadCurrentUser returns in ProfileSocial.userData, null included. On
			// success the user is cached, the launch is reported and the friend load is started
			// without waiting for it; on failure OnLoginError is raised.
			bool isFinished = false;
			FBUserData currentUser = null;
			
			_socialNetwork.loadCurrentUser((user) =>
			{
				ProfileSocial.userData = user;
				currentUser = user;
				
				isFinished = true;
			});
			
			yield return new WaitUntil(() =>
			{
				return isFinished;
			});
			
			if(currentUser != null)
			{
				addUserToCache(currentUser);
				_socialNetwork.reportGameLaunched();
				
				if(!isFriendsLoaded)
				{
					loadFriends();
				}
			}
			else
			{
				if(SocialManager.OnLoginError != null)
				{
					SocialManager.OnLoginError();
				}
			}
		}
		
		public void wallPost(string message, Action callback)
		{
			WallPostData wallPostData = new WallPostData();
			
			// The callback runs only on a successful post; a failed or cancelled post ends
			// silently.
			_socialNetwork.wallPost(wallPostData, (success) =>
			                        {
			                        	if(!success)
			                        	{
			                        		return;
			                        	}
			                        	
			                        	if(callback != null)
			                        	{
			                        		callback();
			                        	}
			                        });
			
		}
		
		public void loadFriends()
		{
			Debug.Log("[ SocialManager ] loadFriends(start)  : " + isFriendsLoaded);
			
			if(isFriendsLoaded)
			{
			
				return;
			
			}
			
			// The Facebook adapter never passes null lists, but their data may be null. Only app
			// friends go into the user cache; invitable friends are kept only in ProfileSocial.
			_socialNetwork.loadFriends((FBFriendList friendList, FBInvitableFriendList invitableFriends)=>
			                           {
				
				ProfileSocial.fbFriends = friendList;
				ProfileSocial.fbInvitableFriends = invitableFriends;
			
				if(friendList.data != null)
				{
					saveFriendsInCache(friendList.data);
				}
			
				if(OnFriendsLoaded != null)
				{
					isFriendsLoaded = true;
					Debug.Log("[ SocialManager ] loadFriends(done)  : " + isFriendsLoaded);
					OnFriendsLoaded();
				}
			});
		}
		/// <summary>
		/// Static, so every instance shares one cache. The first profile stored for an id is kept
		/// until clearUserCache replaces the dictionary.
		/// </summary>
		private static Dictionary<string, ISocialUserData> _userCache = 
			new Dictionary<string, ISocialUserData>();
		
		 
		/// <summary>
		/// A cache hit calls the handler synchronously. A miss asks the network and caches the
		/// result, and a network failure reaches the handler as null. The catch only covers
		/// exceptions thrown while starting the request.
		/// </summary>
		public void loadUser(string userid, Action<ISocialUserData> handler)
		{
			ISocialUserData user;
			
			if (_userCache.TryGetValue(userid, out user))
			{
				handler(user);
			}
			else
			{
				try
				{
					
					_socialNetwork.loadUser(userid, (userData) =>
                    {
                        addUserToCache(userData);
                        handler(userData);
                    });
				}
				catch (Exception)
				{
					handler(null);
				}
			}
		}
		
		public void inviteFriend(Action<bool> callback)
		{
			_socialNetwork.inviteFriend(callback);
		}

		public void sendInvite(string[] toIds, Action<string, string[]> callback)
		{
			Debug.LogWarning("NOR IMPLEMENTED");

			string title = getValueById("expected title id");
			string message = getValueById("expected message id");
			
			Debug.LogFormat("SEND_INVITE: title={0}, message={1}, currentNetwork={2}", title, message, _socialNetwork.GetType().Name);
			
			// An empty type means the adapter skips its recipient logging and sends no invite
			// report to the server.
			OnlineChecker.checkOnline(()=>{
				_socialNetwork.sendNotification(
					title,
					message,
					toIds,
					string.Empty,
					callback
				);
			});
		}
		
		private string getValueById(string valueId)
		{
			Debug.Log("NOT IMPLEMENTED");
			
			return valueId;
		}
		
		private void saveFriendsInCache(List<FBFriendData> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				addUserToCache(list[i]);
			}
		}
		
		private void addUserToCache(FBUserData user)
		{
			if (user != null && !_userCache.ContainsKey(user.id))
			{
				_userCache.Add(user.id, user);
			}
		}
		
		private void clearUserCache()
		{
			Debug.Log("USERS CACHE CLEAR");
			_userCache = new Dictionary<string, ISocialUserData>();
		}
	}
}
