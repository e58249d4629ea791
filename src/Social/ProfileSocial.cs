/*
 * Holds the signed-in user's profile and both friend lists as static state, filled by
 * SocialManager and read by the Facebook adapter, with helpers for ids.
 */
using System.Collections.Generic;
using System.Linq;

using LitJson;

namespace Social
{
	public static class ProfileSocial
	{
		public static FBUserData userData;
		public static FBFriendList fbFriends; 
		
		public static FBInvitableFriendList fbInvitableFriends;
		
		public static string getFBuserId()
		{
			return (userData != null) 
				? userData.id 
				: string.Empty;
		}
		
		/// <summary>
		/// Returns app-friend ids followed by invitable-friend ids, skipping any list not loaded;
		/// duplicates are kept.
		/// </summary>
		public static List<string> getIds() {
            var res = new List<string>();

            if (fbFriends != null && fbFriends.data != null)
            {
                res = fbFriends.data.Select(c => c.id).ToList();
            }

            var invF = new List<string>();

            if (fbInvitableFriends != null && fbInvitableFriends.data != null)
            {
                invF = fbInvitableFriends.data.Select(c => c.id).ToList();
            }

            res.AddRange(invF);

            return res;
        }
	}
}
