/*
 * Holds string constants used as analytics names: fifteen TYPE_FB_POST values, seven custom event
 * names and four Ads_Type names. The classes that reference them are not shown here.
 */
using UnityEngine;

namespace analytics
    {
        public class D2DTypes
        {
//			analytic types
	    public const string TYPE_FB_POST_1 = "typeFbPost1";
        public const string TYPE_FB_POST_2 = "typeFbPost2";
        public const string TYPE_FB_POST_3 = "typeFbPost3";
        public const string TYPE_FB_POST_4 = "typeFbPost4";
        public const string TYPE_FB_POST_5 = "typeFbPost5";
        public const string TYPE_FB_POST_6 = "typeFbPost6";
        public const string TYPE_FB_POST_7 = "typeFbPost7";
        public const string TYPE_FB_POST_8 = "typeFbPost8";
        public const string TYPE_FB_POST_9 = "typeFbPost9";
        public const string TYPE_FB_POST_10 = "typeFbPost10";
        public const string TYPE_FB_POST_11 = "typeFbPost11";
        public const string TYPE_FB_POST_12 = "typeFbPost12";
        public const string TYPE_FB_POST_13 = "typeFbPost13";
        public const string TYPE_FB_POST_14 = "typeFbPost14";
        public const string TYPE_FB_POST_15 = "typeFbPost15";
								

        // custom event types
        public const string CUSTOM__LOCATION_UNLOCK = "Location_unlock";
        public const string CUSTOM__MISSION_COMPLETE = "Mission_complete";
        public const string CUSTOM__CHEST = "Chest";
        public const string CUSTOM__BONUS_LEVEL = "Bonus_level";
        public const string CUSTOM__LEVELTYPE = "LevelType";
        public const string CUSTOM__PRELOADER_LOADING = "Preloader_loading";
        public const string CUSTOM__ITEM_SELECT = "Item_select";

        /// <summary>
        /// These match the event names that MonetizedAdsController sends for the restore_products,
        /// lobby_icon, level_complete and oferwall_hard_free tags. That code writes the same
        /// strings as literals, so a change here does not reach it.
        /// </summary>
        public const string ADS_TYPE_2 = "Ads_Type_2";
        public const string ADS_TYPE_3 = "Ads_Type_3";
        public const string ADS_TYPE_4 = "Ads_Type_4";
        public const string ADS_TYPE_5 = "Ads_Type_5";
    }
}
