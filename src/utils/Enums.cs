
/*
 * Groups shared constants: the kind of time helper meant, the names of UI prefabs and symbols, and
 * numeric and string IDs for ingredients, kitchen equipment, guests, boosters, items and
 * resources. Everything is const, so values are compiled into callers, and a change needs those
 * callers rebuilt. Several names differ from their values and some IDs share a value, so code
 * should rely on the value rather than the name.
 */
namespace utils
{
    /// <summary>
    /// Three helper kinds with implicit values 0 to 2; the trailing comma after the last member is
    /// allowed in C#.
    /// </summary>
    public enum TimeHelperType
    {
        BankViewHelper,
		LotteryExchangeHelper,
		LotteryIconHelper,
    }

    /// <summary>
    /// String names of UI assets and symbols, looked up by value; most values equal the constant
    /// name, in Pic-prefixed PascalCase.
    /// </summary>
    public static class Symbols
    {
        public const string PicBank = "PicBank";
        public const string PicDailyBonus = "PicDailyBonus";
        public const string PicBonusFriend = "PicBonusFriend";
        public const string PicBonusIcon = "PicBonusIcon";
        public const string PicFriendScore = "PicFriendScore";
        public const string PicItemIcon = "PicItemIcon";
        public const string PicMessageBox = "PicMessageBox";
        public const string PicPremiumIcon = "PicPremiumIcon";
        public const string PicRecipeIcon = "PicRecipeIcon";
        public const string PicBoosterIcon = "PicBoosterIcon";
        public const string PicWinGoals = "PicWinGoals";
        public const string PicAskByeWin = "PicAskByeWin";
        public const string PicGuestNeed = "PicGuestNeed";
        /// <summary>
        /// GuestWord's value is plural: guestWords.
        /// </summary>
        public const string GuestWord = "guestWords";
        public const string PicRewardInf = "PicRewardInf";
        public const string PicWinGate = "PicWinGate";
        public const string PicUnlockMain = "PicUnlockMain";
        public const string PicAllFriendList = "PicAllFriendList";
        public const string PicWinLevelEnd = "PicWinLevelEnd";
        public const string PicWinLevelStart = "PicWinLevelStart";
        public const string PicWinPause = "PicWinPause";
        public const string UI = "UI";
        public const string FriendMapIcon = "FriendMapIcon";
        public const string PicOffer1 = "PicOffer1";
        public const string PicOffer2 = "PicOffer2";
        public const string PicBeatFriend = "PicBeatFriend";
        public const string PicWinOffer = "PicWinOffer";
        public const string PicInviteFriends = "PicInviteFriends";
        public const string BuyInNewShop = "BuyInNewShop";
        public const string MaxItem = "MaxItem";
        public const string PicErrorWindow = "PicErrorWindow";
        public const string PicCell = "PicCell";
        /// <summary>
        /// BACK maps to MainBack, not Back.
        /// </summary>
        public const string BACK = "MainBack";
        public const string WinOffer1010 = "WinOffer1010";
        public const string WinResultTourney = "WinResultTourney";
        public const string picHeart = "picHeart";
        public const string picHeartGuest = "picHeartGuest";

        public const string PicKitchen = "PicKitchen";

        public const string PicMoney = "PicMoney";
        public const string PicGold = "PicGold";
        public const string PicGoldBig = "PicGoldBig";
        public const string PicGoldSmall = "PicGoldSmall";

        public const string PicProgressBar = "PicProgressBar";

        /// <summary>
        /// Four recipe symbols, numbered 0 to 3.
        /// </summary>
        public const string PicRecipe0 = "PicRecipe0";
        public const string PicRecipe1 = "PicRecipe1";
        public const string PicRecipe2 = "PicRecipe2";
        public const string PicRecipe3 = "PicRecipe3";

        public const string ChoiceHero = "ChoiceHero";
        public const string HeroContent = "HeroContent";

		/// <summary>
		/// These two keep lowercase names that match their values.
		/// </summary>
		public const string checkmark = "checkmark";

		public const string premiumShiningEffect = "premiumShiningEffect";

        /// <summary>
        /// From here on, upper-case constants mostly hold PascalCase values such as Girl and
        /// Client.
        /// </summary>
        public const string GIRL = "Girl";

        public const string CLIENT = "Client";

        public const string REQUEST_PROGRESS = "RequestProgress";

        public const string LOADER = "Loader";

        public const string RED_CIRCLE_BUTTON = "RedCircleButton";
        public const string BIG_BUTTON_BASE = "BigButtonBase";

        public const string USE_PREMIUM = "UsePremium";

        public const string USE_BOOSTER = "UseBooster";

		public const string BYE_BUTTON_KEY = "ByeButtonKey";

		public const string PIC_ICON_KEY = "PicIconKey";

		public const string FRIEND_TOOLTIP = "FriendTooltip";
		public const string ITEM_TOOLTIP = "ItemTooltip";

		public const string FRIEND_BIG_ICON = "FriendBigIcon";

		public const string FRIEND_CHEKER = "FriendCheker";

        public const string CHECK_BOX = "checkBox";

        /// <summary>
        /// FRIEND_NAME holds justTextField, a value unrelated to its name.
        /// </summary>
        public const string FRIEND_NAME = "justTextField";

        public const string MESSAGE_WINDOW = "MessageWindow";

        public const string MESSAGE_ITEM = "MessageItem";

        public const string BONUS_LEVEL_START_WINDOW = "BonusLevelStartWindow";

        public const string TASK_ITEM = "TaskItem";

        public const string TUTORIAL_COMPLETE = "TutorialComplete";

        public const string NEW_TECHNICS = "NewTechnics";

        public const string OPEN_ROADBLOCK = "OpenRoadblock";

        public const string BONUS_LEVEL_REWARD = "BonusLevelReward";

		/// <summary>
		/// Client11 is CLIENT followed by 11, the same number as ItemIds.MONSTER_GUEST.
		/// </summary>
		public const string CLIENT_MONSTER = "Client11";

        /// <summary>
        /// Several window names differ from their constants: PicContinuation, PicWinOfferStart,
        /// LevelGoalsAnimation, PicNewBuyEnergyWin, PicPromoWin and PicBankNew.
        /// </summary>
        public const string CONTINUATION_WINDOW = "PicContinuation";

        public const string BOOSTER_TOOLTIP = "boosterTooltip";

        public const string LOADING_RING = "loadingRing";

		public const string ALIEN_ABDUCTION = "alien_abduction";

		public const string OFFER_START_WINDOW = "PicWinOfferStart";

		public const string LEVEL_GOALS_POPUP = "LevelGoalsAnimation";

		public const string NEW_WINDOW_BUY_ENERGY = "PicNewBuyEnergyWin";

		public const string FREE_MONEY_WINDOW = "PicPromoWin";

        public const string NEW_BANK_WINDOW = "PicBankNew";

        public const string LOBBY_ARROW = "LobbyArrow";

        public const string CHINESE_SCROLL = "chineseScroll";

		public const string COOKIES_SHAPE_POPUP = "CookiesShapePopup";
        public const string CHIEF_BONUS_WINDOW = "ChiefBonusWindow";
        public const string WARNING_UPDATE_WINDOW = "WarningUpdateWindow";
        public const string CHEST_OPEN_WINDOW = "ChestOpenWindow";
        public const string WND_THREE_ITEM_CARRY = "Pic3ItemCarryWin";
        public const string THREE_ITEM_CARRY = "itemCarryCook";
        public const string LABEL_NEW_DISH = "labelNewDish";
        public const string TOURIST_GUESTS = "touristChestGuests";
        public const string TOURIST_TIME = "touristChestTime";
        public const string MESSAGE_TOOLTIP = "tooltipMessages";
		public const string HINT_WINDOW = "HintWindow";
		public const string START_OFFER_BTN = "startOfferButton";
		public const string BEGINNERS_KIT_BTN = "beginnersKitButton";
        public const string POPUP_LEVEL_COMPLETE = "PicLevelComplete";
        public const string ENERGY_DECREMENT = "PicStartEnergyDecrement";
        public const string REMARKETING_WINDOW = "RemarketingWin";
		public const string SOUND_PANEL_TUTOR = "soundPanel";
        public const string PLAYER_TOURNEY = "PlayerItem";
        public const string TOURNAMENT_INFO = "PicTournamentInfo";
        public const string TOURNAMENT_INCREMENT = "tournamentIncrement";
        public const string TOURNAMENT_INCREMENT_WND = "tournamentIncrementWnd";
        public const string TOURNAMENT_LOBBY = "tournamentLobby";
        public const string UPGRADE_ITEM = "upgradeItem";
        public const string SHOP_ITEM = "ShopItem";
		public const string LOTTERY_FISH = "picLotteryFish";
		public const string CLICK_EFFECT = "clickeffect";
		public const string UPGRADE_EFFECT = "upgradeEffect";

    }

    /// <summary>
    /// Numeric IDs by group: ingredients below 100, equipment in the 10000s and 20000s, guests as
    /// small numbers and boosters at 1, 4, 5 and in the 30200s; items and resources are strings.
    /// </summary>
    public static class ItemIds
    {
        public const int MEAT = 1;
        public const int SAUSAGE = 2;
        public const int CORN = 4;
        public const int BURGER_BUN = 5;
        public const int LONG_LOAF = 7;
		public const int CARROT = 20;
		public const int BANANA = 18;
		public const int OATMEAL = 20;
		public const int BEETROOT = 43;
		public const int PLUM = 62;
        public const int SUGAR = 16;
        public const int DUFF = 29;
        public const int STRAWBERRY = 12;

        /// <summary>
        /// Equipment IDs; ITEM_CARRY and THREE_ITEM_CARRY share 20057.
        /// </summary>
        public const int TRASH_BIN = 20000;
        public const int PLATE_LEVEL_1 = 20001;
        public const int HOLDING_PLATE = 20059;
        public const int POPCORN_MACHINE = 20052;
        public const int ITEM_CARRY = 20057;

        public const int TEAPOT = 10060;
        public const int TEACUP = 10043;
        public const int COFFEECUP = 10043;
        public const int RICE_MAKER = 20097;
        public const int THREE_ITEM_CARRY = 20057;
        public const int SHAWARMA_MACHINE = 20135;
        public const int PEPPER_MILL = 10105;
		public const int LASSI_DISPENSER = 10110;
		public const int JUG = 20110;
		public const int MICROWAVE_OVEN = 20017;
		public const int FRYER = 20027;
		public const int MULTICOOKER = 20077;

        /// <summary>
        /// Guest IDs; CHIEF_GUEST and JAPAN_COOK_GUEST both hold -1.
        /// </summary>
        public const int MONSTER_GUEST = 11;
        public const int TUXEDO_GUEST = 7;
		public const int CHIEF_GUEST = -1;
        public const int JAPAN_COOK_GUEST = -1;
        public const int MAGICIAN_GUEST = 6;
        public const int DR_EVILL = 25;

        // Boosters.
        public const int BOOST_1 = 1;
        public const int BOOST_4 = 4;
        public const int BOOST_5 = 5;
        /// <summary>
        /// BOOST_200 to BOOST_206 hold the same values as the named boosters below, NEVER_BURN at
        /// 30200 through PATIENT_GUESTS at 30206, so either name gives the same ID.
        /// </summary>
        public const int BOOST_200 = 30200;
        public const int BOOST_201 = 30201;
        public const int BOOST_202 = 30202;
        public const int BOOST_203 = 30203;
        public const int BOOST_204 = 30204;
        public const int BOOST_205 = 30205;
        public const int BOOST_206 = 30206;

        // Boosters - newer ones.
        public const int NEVER_BURN = 30200;
        public const int EXTRA_TIME = 30201;
        public const int FAST_FOOD = 30202;
        public const int HEART_BLAST = 30203;
        public const int INSTANT_COOK = 30204;
        public const int INSTANT_DISH = 30205;
        public const int PATIENT_GUESTS = 30206;

        // Items.
        public const string KEYS = "30900";
        /// <summary>
        /// KEYS, ASK_ENERGY and ENERGY hold the same strings as ServerConfig's ITEM_KEYS,
        /// ITEM_PRODUCTS_REQUEST and ITEM_ENERGY, and ID_UNLOCK_HIDE below equals
        /// ITEM_UNLOCK_POSITION.
        /// </summary>
        public const string ASK_ENERGY = "30998";
        public const string ENERGY = "30999";

        // Resources.
        public const string MONEY = "money";
        /// <summary>
        /// Resource keys are lowercase words: ENERGY_NO_LIMIT holds energy, and the keys resource
        /// takes a _STRING suffix because the name KEYS is already used by the item ID.
        /// </summary>
        public const string GOLD = "gold";
        public const string ENERGY_NO_LIMIT = "energy";
        public const string KEYS_STRING = "keys";

        // Unlocker-related.
        public const string ID_UNLOCK_HIDE = "31000";

    }
}
