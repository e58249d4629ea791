/*
 * Base social-network class whose virtual members do nothing or return false, null or 0, for
 * subclasses to override. The session key, auth key and user id are read from the injected
 * FlashVars, with fixed fallbacks when a variable is absent. The static error-log action can be
 * set but is only stored here. getAvailableForCall is the only callback method that acts: it runs
 * the completion handler when one is given.
 */
namespace Social
{
    using System;
    using System.Collections.Generic;
    using Engine;
    using Zenject;

    public class BaseSocialNetwork : IBaseSocialNetwork, ISocialNetwork
    {
        /// <summary>
        /// Fallback user id passed to FlashVars.getVar for the USER_ID variable; it is used only
        /// when flash vars are present.
        /// </summary>
        private static string FB_UID = "FB_USER_ID_PLACEHOLDER";
        private static string SESSION_KEY = "SESSION_KEY_PLACEHOLDER";

        /// <summary>
        /// The constructor also assigns this field, so the host is set even if field injection does
        /// not run.
        /// </summary>
        [Inject]
        protected ICoroutineHost tw;

        protected FlashVars _flashVars = null;

        private static Action _errorLogFunction;


        public BaseSocialNetwork(ICoroutineHost coroutineHost, FlashVars flashVars)
        {
            _flashVars = flashVars;
            tw = coroutineHost;
        }

        public static Action ErrorLogFunction
        {
            set
            {
                _errorLogFunction = value;
            }
        }

        public virtual bool callFriendActive
        {
            get
            {
                return false;
            }
        }

        public virtual void activateApp()
        {
        }

        public virtual FBFriendList getAppFriends()
        {
            return null;
        }

        public string getSessionKey()
        {
            // Without flash vars the placeholder session key is returned directly; with them it is
            // the fallback argument for the SESSION variable.
            return _flashVars != null ? _flashVars.getVar(FlashVars.SESSION, SESSION_KEY).ToString() : SESSION_KEY;
        }

        public string getAuthKey()
        {
            // The fallback auth key is the MD5 hex digest of getUserId(). It is computed even when
            // AUTH_KEY exists, because it is evaluated as an argument.
            return _flashVars != null ? _flashVars.getVar(FlashVars.AUTH_KEY, Engine.Net.HashUtil.md5HexDigest(getUserId())).ToString() : Engine.Net.HashUtil.md5HexDigest(getUserId());
        }

        public virtual FBInvitableFriendList getFriends()
        {
            return null;
        }

        public string getUserId()
        {
            // Unlike the session key, having no FlashVars gives an empty id rather than the FB_UID
            // fallback.
            return _flashVars != null ? _flashVars.getVar(FlashVars.USER_ID, FB_UID).ToString() : string.Empty;
        }

        public virtual void init(Action<bool> callback)
        {
        }

        public virtual void inviteFriend(Action<bool> callback)
        {
        }

        public virtual bool isInitialized()
        {
            return false;
        }

        public virtual bool isLoggedIn()
        {
            return false;
        }

        public virtual void loadCurrentUser(Action<FBUserData> callback)
        {
        }

        public virtual void loadFriends(Action<FBFriendList, FBInvitableFriendList> finished)
        {
        }

        public virtual void loadUser(string userid, Action<FBUserData> callback)
        {
        }

        public virtual void login(Action<bool> callback)
        {
        }

        public virtual void logout()
        {
        }

        public virtual int networkIdPrefix()
        {
            return 0;
        }

        public virtual void reportGameLaunched()
        {
        }

        public virtual void sendNotification(string title, string message, IEnumerable<string> toIds, string type, Action<string, string[]> callback)
        {
        }

        public virtual void wallPost(WallPostData data, Action<bool> callback)
        {
        }

        public virtual void getProfiles(List<string> ids, Action<System.Object> completeHandler, Action errorHandler) { }

        public virtual void getAvailableForCall(Action completeHandler, Action errorHandler){
            // A null handler is ignored. Otherwise it runs synchronously, and errorHandler is
            // never called by this base version.
            if (completeHandler == null)
            {
                return;
            }
            completeHandler();
        }   
    }

    /// <summary>
    /// Holds the target id plus the link and media fields given to wallPost; the base wallPost
    /// ignores it.
    /// </summary>
    public class WallPostData
    {
        public string toId;
        public string link;
        public string linkName;
        public string linkCaption;
        public string linkDescription;
        public string picture;
        public string mediaSource;
    }
}
