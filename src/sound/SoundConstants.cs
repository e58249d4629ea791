/*
 * Collects the string keys that name the game's sounds as public static fields.
 */
using UnityEngine;

namespace sound
{
    public class SoundConstants
	{

		/// <summary>
		/// The fields are static but neither const nor readonly, so any code can reassign a key at
		/// runtime, and every later reader sees the new value.
		/// </summary>
		public static string MONEY_PICKUP = "audioSwf_snd_money_pickup";
        
        public static string BUY = "audioSwf_snd_buy";
       
        public static string STAR_1 = "audioSwf_snd_1star";
        
        public static string STAR_2 = "audioSwf_snd_2stars";
       
        public static string STAR_3 = "audioSwf_snd_3stars";
       
        public static string POPUP_DOWN = "audioSwf_snd_popup_down";
        
        public static string POPUP_UP = "audioSwf_snd_popup_up";
        
       	public static string PICKUP_ITEM = "audioSwf_snd_pickup_item";
		
        public static string ITEM_DOWN = "audioSwf_snd_item_down";
        
        public static string BTN_CLICK = "audioSwf_snd_btn_click";
        
        public static string BAD_CLICK = "audioSwf_snd_badclick";
        
        public static string VSADCUST = "audioSwf_snd_vsadcust";

        /// <summary>
        /// This is the only key here without the shared audioSwf_ prefix.
        /// </summary>
        public static string BOOSTER_HEART_BLUST = "boosterHartBlast";

        public static string FANFARE_HAPPY = "audioSwf_fanfare_happy";
        
        public static string HAPPY_LEVEL_WIN = "audioSwf_snd_happyLevelWin";
        
        public static string STIRRING = "audioSwf_snd_stirring";
        
        public static string SERVE = "audioSwf_snd_serve";
        
        public static string TIMER_CLOSE = "audioSwf_snd_timerclose";
        
        public static string CATCHFIRE = "audioSwf_snd_catchfire";
    }
}
