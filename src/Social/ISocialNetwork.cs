/*
 * Declares the social-network adapter contract and the enum that names which network is in use.
 * Operations such as init, login, loading users and friends, posting, inviting and sending
 * notifications report through callbacks. User IDs, auth and session keys and friend lists are
 * read back through plain getters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Social
{
    /// <summary>
    /// EDITOR takes the implicit value 0, ahead of OK at 1 and FB at 2.
    /// </summary>
    public enum SocialNetworkType
    {
        EDITOR,
        OK = 1,
        FB = 2
    }


    public interface ISocialNetwork
    {
        bool isInitialized ();

        void init(Action<bool> callback);

        void activateApp ();

        void reportGameLaunched ();

        void login(Action<bool> callback);

        void logout();

        void loadFriends(Action<FBFriendList, FBInvitableFriendList> finished);

        void loadUser(string userid, Action<FBUserData> callback);

		void loadCurrentUser(Action<FBUserData> callback);

        /// <summary>
        /// getProfiles and getAvailableForCall take separate success and error handlers, unlike
        /// login's single bool callback.
        /// </summary>
        void getProfiles(List<string> ids, Action<object> completeHandler,  Action errorHandler);

        void sendNotification(
            string title, 
            string message, 
            IEnumerable<string> toIds, 
            string type, 
            Action<string, string[]> callback);

        void wallPost(WallPostData data, Action<bool> callback);

		void inviteFriend (Action<bool> callback);

		void getAvailableForCall (Action completeHandler,  Action errorHandler);

		string getUserId();

		string getAuthKey();

		string getSessionKey ();

        bool callFriendActive { get; }

        int networkIdPrefix();

        bool isLoggedIn();

        FBInvitableFriendList getFriends();

        FBFriendList getAppFriends();
    }
}
