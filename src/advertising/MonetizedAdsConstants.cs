/*
 * Holds string keys for ad placements and for the PlayerPrefs entries that track them.
 */
namespace advertising
{
    public static class MonetizedAdsConstants
    {
        public const string PUBLISHER_ID = "YOUR_PUBLISHER_ID";
        public const string OFFERWALL_HARD_FREE_ID = "oferwall_hard_free";
        public const string OFFER_WALL_REWAD_ID = "reward_superbucks";
        public const string RESTORE_PRODUCTS_ID = "restore_products";
        public const string LOBBY_ICON_ID = "lobby_icon";
        public const string LEVEL_COMPLETE_ID = "level_complete";
        public const string PREFIX_FOR_DATE = "_dateFirstPlay";

        // PlayerPrefs-related.
        public const string LOCAL__OFFERWALL_REWARD = "superbucks";
        /// <summary>
        /// Each PREF__ constant's value equals its own name, so the stored key reads the same as
        /// the constant.
        /// </summary>
        public const string PREF__AD_RESTORE_PRODUCTS_ID = "PREF__AD_RESTORE_PRODUCTS_ID";
        public const string PREF__AD_LOBBY_ICON_ID = "PREF__AD_LOBBY_ICON_ID";
        public const string PREF__AD_LEVEL_COMPLETE_ID = "PREF__AD_LEVEL_COMPLETE_ID";
        public const string PREF__AD_START_DATE = "PREF__AD_START_DATE";

        /// <summary>
        /// Kept outside the PREF__ prefix, but its value also equals its name.
        /// </summary>
        public const string OFFERWALL_WAS_OPENED_FLAG = "OFFERWALL_WAS_OPENED_FLAG";
    }
}
