/*
 * Collects request paths as string constants, plus a whitelist of some of them. Each path is a
 * short slash-separated code, and no two constants here share a value. WHITE_LIST draws on
 * constants from this class and getWhiteListCommands hands it out; paths such as LEVEL_START and
 * ITEMS_BUY are left out of it.
 */
namespace Net
{
    public static class RequestPrefix
    {
        public const string AUTORIZE = "/a/i";
        public const string FRIENDS_GET = "/f/p";
        public const string LEVEL_START = "/l/s";
        public const string LEVEL_COMPLETE = "/l/c";
        public const string LEVEL_PASS = "/l/p";
        public const string ITEMS_BUY = "/i/b";
        public const string ITEMS_USE = "/i/u";
        public const string PLAY_TIME_UPDATE = "/p/l";
        public const string HERO_SELECT = "/p/h";
		public const string TUTORIAL_UPDATE = "/p/t";
		public const string POST_OPEN = "/l/b";
        public const string TASK_REWARD_GIVE = "/r/g";
        public const string GIFT_SEND = "/g/s";
        public const string GIFT_GIVE = "/g/r";
		/// <summary>
		/// The bonus-level pair uses a two-letter first segment, /bl/, where most paths use one
		/// letter.
		/// </summary>
		public const string BONUS_LEVEL_START = "/bl/s";
		public const string BONUS_LEVEL_COMPLETE = "/bl/c";
		public const string INVITE_FRIEND = "/f/i";
        public const string UPLOAD_IMAGE = "/w/p";
        public const string DAILY_BONUS = "/d/r";
        public const string UNLOCK_SEND = "/u/s";
        public const string UNLOCK_REQUEST = "/u/r";
        public const string UNLOCK_ACCEPT = "/u/t";

		public const string BUY_SECOND_OFFER = "/o/b";

		public const string ENERGY_REQUEST = "/p/s";
		public const string ENERGY_RESPOND = "/p/r";
		public const string ENERGY_ACCEPT = "/p/k";
		public const string ENERGY_REQUEST_SHOWN = "/p/i";

		public const string LAST_TRANSACTION = "/t/l";

		public const string VIRAL_POST = "/v/p";
		public const string VIRAL_GROUP = "/v/g";
		public const string VIRAL_COMPLETE = "/v/c";

		public const string OFFER_INIT = "/o/i";

		public const string BUY_IN_FB_COMLETE = "/t/e";

		public const string GET_CHIEF_REWARD = "/r/h";
		public const string GET_CHEST_REWARD = "/r/c";

		public const string START_QUIZ_GAME  = "/q/s";
		public const string START_QUIZ_ROUND = "/q/o";
		public const string SEND_QUIZ_ANSWER = "/q/a";
		public const string GET_QUIZ_REWARD  = "/q/r";

		public const string PREMIUM_REQUEST       = "/i/s";
		public const string PREMIUM_RESPOND       = "/i/r";
		public const string PREMIUM_ACCEPT        = "/i/k";
		public const string PREMIUM_REQUEST_SHOWN = "/i/i";
		public const string UPDATE_USER_INFO = "/p/n";
		public const string UPDATE_PRODUCTS_TIMER = "/p/e";
		public const string NOTIFY_MESSAGE_SHOWN = "/m/r";
		public const string INVITE_FRIEND_FB_RESPOND = "/f/r";
		public const string SAVE_FAKE_OPENING = "/i/o";
		public const string SEND_LOG = "/l/l";
		public const string SEND_BIRTHDAY = "/p/b";
		public const string SEND_NAME_AVATAR = "/p/d";
		public const string GET_TOURNAMENT_REWARD = "/t/r";

		public const string TOURNEY_GET_LIST = "/t/a";

        public const string REQUEST_TYPE_OFFER = "/o/a";

        public const string EXCHANGE_LOTTERY_FISH = "/l/a";
        public const string USE_LOTTERY_TICKET = "/l/g";

        public const string UPDATE_N_PAY_OFFER_DATA = "/b/g";
        public const string GET_N_PAY_BONUS         = "/b/c";

		/// <summary>
		/// The array names constants declared further down, such as SYNC_PROGRESS and
		/// SHOP_SALE_BUY. This works because const values exist before any static field is
		/// initialized. If those constants became static readonly fields, their entries would still
		/// be null when this array is built.
		/// </summary>
		private static readonly string[] WHITE_LIST = new[]
		{
            //MAIN
            GET_SERVER_TIME, GET_FILES_VERSIONS, GET_FLASHVARS, SYNC_PROGRESS, VALIDATE_PURCHASE,

            FRIENDS_GET, SEND_NAME_AVATAR, SEND_BIRTHDAY, HERO_SELECT, GIFT_SEND, GIFT_GIVE,
            INVITE_FRIEND, UNLOCK_SEND, UNLOCK_REQUEST, UNLOCK_ACCEPT, ENERGY_REQUEST, ENERGY_RESPOND, ENERGY_ACCEPT,
            VIRAL_POST, VIRAL_COMPLETE, PREMIUM_REQUEST, PREMIUM_RESPOND, PREMIUM_ACCEPT, PREMIUM_REQUEST_SHOWN, NOTIFY_MESSAGE_SHOWN,

            INVITE_FRIEND_FB_RESPOND, GET_TOURNAMENT_REWARD, TOURNEY_GET_LIST, ENERGY_REQUEST_SHOWN,

            SEND_RESOURCE_LOG, ASK_RESOURCES, REGISTER_TESTER,

            DAILY_BONUS, UPDATE_N_PAY_OFFER_DATA, GET_N_PAY_BONUS,

            EXCHANGE_LOTTERY_FISH, USE_LOTTERY_TICKET,

			//SHOP SALE TASK
			SHOP_SALE_BUY, SHOP_SALE_GET
        };

        /// <summary>
        /// Every /mo/ path except FULL_LOGS is in WHITE_LIST.
        /// </summary>
        public const string SYNC_PROGRESS         = "/mo/s";
        public const string GET_SERVER_TIME       = "/mo/t";
        public const string SEND_RESOURCE_LOG     = "/mo/l";
        public const string ASK_RESOURCES         = "/mo/r";
        public const string FULL_LOGS             = "/mo/lo";
        public const string REGISTER_TESTER       = "/mo/di";
        public const string GET_FILES_VERSIONS    = "/mo/v";
        public const string VALIDATE_PURCHASE     = "/mo/vp";
        public const string GET_FLASHVARS         = "/mo/p";

        /// <summary>
        /// Returns the one shared array, not a copy, so every caller reads the same instance.
        /// </summary>
        public static string[] getWhiteListCommands()
        {
            return WHITE_LIST;
        }

		/// <summary>
		/// These are declared after WHITE_LIST yet listed in it, which works only because they are
		/// const.
		/// </summary>
		public const string SHOP_SALE_BUY = "/s/b";
		public const string SHOP_SALE_GET = "/s/g";
	}
}
