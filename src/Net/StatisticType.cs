/*
 * Collects the string values used as analytics keys: event names, loading-step markers, level
 * outcomes and tags naming the screen or window an event came from. All members are const strings,
 * so their values are compiled into callers and compared as plain strings.
 */
namespace Net
{
    public static class StatisticType
    {
        /// <summary>
        /// Event-type names in camelCase, with currency and purchase events split by resource:
        /// gold, money, keys and energy.
        /// </summary>
        public const string USER_SYSTEM = "userSystem";
        public const string USER_INFO = "userInfo";
        public const string ERROR = "error";
        public const string LOADING = "loading";
        public const string LEVEL_START = "levelStart";
        public const string FIRST_ACTION = "firstAction";
        public const string LEVEL_COMPLETE = "levelComplete";
        public const string USE_ITEM = "useItem";
        public const string CURRENCY_MONEY = "currencyMoney";
        public const string CURRENCY_GOLD = "currencyGold";
        public const string PURCHASE_GOLD = "purchaseGold";
        public const string PURCHASE_MONEY = "purchaseMoney";
        public const string PURCHASE_KEYS = "purchaseKeys";
        public const string PURCHASE_ENERGY = "purchaseEnergy";
        public const string TUTORIAL = "tutorial";
        public const string TASK_COMPLETE = "taskComplete";
        /// <summary>
        /// Loading steps are numeric strings, not ints, and rise from 4 to 100 in declaration
        /// order; sorting them as strings puts "100" before "15", so ordering needs parsing first.
        /// </summary>
        public const string INITIALIZATION_APP = "4";
        public const string AFTER_PRELOADER = "7";
        public const string LOADING_FLASHVARS = "15";
        public const string LOADING_SOCIAL_NETWORK = "22";
        public const string LOADING_INIT_SERVER = "30";
        public const string LOADING_GRAPHICS = "100";
        /// <summary>
        /// Outcome values for a finished level.
        /// </summary>
        public const string LEVEL_SUCCESS = "success";
        public const string LEVEL_FAIL = "fail";
        /// <summary>
        /// Place tags are snake_case or single lowercase words; startlevel and ingame have no
        /// underscore.
        /// </summary>
        public const string TAG_PLACE_LOBBY = "lobby";
        public const string TAG_PLACE_FAILED_LEVEL = "failed_level";
        public const string TAG_PLACE_START_LEVEL = "startlevel";
        public const string TAG_PLACE_INSIDE_THE_GAME = "ingame";
        public const string TAG_PLACE_PAUSE = "pause_window";
        public const string TAG_PLACE_START_LEVEL_SHOP = "start_level_shop";
        public const string TAG_PLACE_PRODUCTS = "products";
        public const string TAG_PLACE_BANK = "bank";
        public const string TAG_PLACE_SALE = "sale";
        public const string TAG_PLACE_TECHNIC = "technic";
        public const string TAG_PLACE_QUIZ = "quiz";
        public const string TAG_PLACE_QUIZ_IN_GAME = "quiz_ingame";
    }
}
