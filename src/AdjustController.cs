/*
 * Maps a fixed set of event-name constants to token strings through a private static dictionary,
 * and GetPlural returns the token for a known name. AdjustController is a MonoBehaviour with no
 * members.
 */
using System.Collections.Generic;
using UnityEngine;

    public static class AdjustConstants
    {
        public const string REV_EVENTS = "rev.events";
        public const string REVENUE = "revenue";
        public const string FB_LOGIN = "fb_login";
        public const string TUTORIAL_COMPLETE = "tutorial_complete";       
        public const string FIRST_PURCHASE = "first_purchase";
        public const string LEVEL5_COMPLETE = "level5_complete";
        public const string LEVEL10_COMPLETE = "level10_complete";

        /// <summary>
        /// Keyed by the public constants above, so each constant resolves to exactly one token.
        /// </summary>
        private static Dictionary<string, string> _dict = new Dictionary<string, string>
        {
            { REV_EVENTS, "YOUR_ADJUST_TOKEN_REV_EVENTS" },     
            { REVENUE, "YOUR_ADJUST_TOKEN_REVENUE" },
            { FB_LOGIN, "YOUR_ADJUST_TOKEN_FB_LOGIN" },
            { TUTORIAL_COMPLETE, "YOUR_ADJUST_TOKEN_TUTORIAL_COMPLETE" },
            { FIRST_PURCHASE, "YOUR_ADJUST_TOKEN_FIRST_PURCHASE" },
			{ LEVEL5_COMPLETE, "YOUR_ADJUST_TOKEN_LEVEL5_COMPLETE" },
			{ LEVEL10_COMPLETE, "YOUR_ADJUST_TOKEN_LEVEL10_COMPLETE" }
        };

        /// <summary>
        /// Looks the word up with TryGetValue. Any name not in the dictionary returns null, and a
        /// null word throws ArgumentNullException from the dictionary.
        /// </summary>
        public static string GetPlural(string word)
        {
            string plural;
            
            if (_dict.TryGetValue(word, out plural))
            {
                return plural; 
            }

            return null;
        }
    }

public class AdjustController : MonoBehaviour
{
        
}
