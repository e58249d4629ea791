/*
 * Declares the game-facing social service, which exposes its ISocialNetwork and offers login,
 * friends, invites, wall posts and notifications, mostly reporting results through callbacks.
 */
using System.Collections.Generic;

namespace Social
{
    public interface ISocialManager
    {
        void init();

		void login (System.Action<bool> callback);

		void logout();

        void loadFriends();

		void inviteFriend (System.Action<bool> callback);

        bool isLoggedIn { get; }

        bool isFriendsLoaded { get;  }

        void wallPost(string message, System.Action callback);

        ISocialNetwork socialNetwork { get;  }

		string getUserId ();

        void sendNotification(
            string title, 
            string message, 
            IEnumerable<string> toIds, 
            string type, 
            System.Action<string, string[]> callback);
    }
}
