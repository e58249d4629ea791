/*
 * Holds built-in default data: level and location limits, and JSON texts for an auth response, a
 * launch settings block, a player progress record and a list of four users. DEFAULT_AI wraps its
 * data in a "response" object beside an "md5" field. DEFAULT_FLASHVARS splits into "init" and
 * "auth" objects, and DEFAULT_PROGRESS starts with a "u" user object. DEFAULT_USERS is a verbatim
 * string, so each doubled quote stands for one quote in the JSON. The auth and progress texts both
 * give item ids 1, 4, 5 and 30202 a "c" value.
 */
namespace Server
{
    /// <summary>
    /// Contains only constants and one static array; nothing is computed at run time. In
    /// DEFAULT_AI, the "of" object keys each offer by the same id it stores in "i", so "1000" holds
    /// "i":1000. Every id in "ofl", in both "l" and "s", is one of those keys.
    /// </summary>
    public static class DefaultContants
    {
        public const int MAX_AVAILABLE_LEVEL = 478;
        public const int MAX_AVAILABLE_LOCATIONS = 17;
        public const int TUTORIAL_LAST_LEVEL = 9;

        /* DEAFULT AUTH INFO */
		public const string DEFAULT_AI = "{\"response\":{\"ct\":[],\"pl\":[],\"u\":{\"h\":2,\"g\":2200,\"m\":0,\"k\":0,\"e\":50,\"et\":1519724350,\"me\":50,\"rt\":1519724350,\"lt\":1519724359,\"t\":{},\"sg\":[],\"bo\":[],\"ua\":[],\"us\":[],\"ul\":[{\"14\":[1,1,0]}],\"ie\":0,\"x\":0,\"ni\":\"\",\"nn\":\"\",\"tr\":0},\"p\":{\"m\":[],\"bm\":[],\"c\":0,\"b\":0,\"ch\":[{\"s\":1,\"i\":0}],\"ce\":[],\"e\":0,\"d\":-1},\"t\":{},\"g\":[],\"fe\":false,\"pa\":false,\"ur\":[],\"da\":false,\"oi\":[],\"i\":{\"1\":{\"c\":3},\"4\":{\"c\":3},\"5\":{\"c\":3},\"30202\":{\"c\":1}},\"aa\":[],\"of\":{\"1000\":{\"i\":1000,\"pt\":\"hard\",\"t\":\"Superbucks for Special Offer\",\"p\":9.99,\"op\":184,\"r\":{\"1\":{\"money\":212}}},\"1001\":{\"i\":1001,\"pt\":\"hard\",\"t\":\"Superbucks for Special Offer\",\"p\":19.99,\"op\":500,\"r\":{\"1\":{\"money\":575}}},\"1002\":{\"i\":1002,\"pt\":\"hard\",\"t\":\"Superbucks for Special Offer\",\"p\":35.99,\"op\":1040,\"r\":{\"1\":{\"money\":1200}}},\"1003\":{\"i\":1003,\"pt\":\"money\",\"t\":\"A bunch of all at a time!\",\"p\":79,\"d\":75,\"op\":320,\"r\":{\"1\":{\"30999\":80},\"2\":{\"gold\":150000},\"3\":{\"30202\":5}}},\"1004\":{\"i\":1004,\"pt\":\"hard\",\"t\":\"Max Pack of Groceries\",\"p\":0.49,\"d\":0,\"at\":300,\"op\":1,\"r\":[]},\"1008\":{\"i\":1008,\"pt\":\"hard\",\"ls\":14,\"t\":\"Starter Pack\",\"p\":1.99,\"at\":86400,\"op\":70,\"r\":{\"1\":{\"gold\":30000},\"2\":{\"money\":50},\"3\":{\"nt\":3600}}},\"1011\":{\"i\":1011,\"pt\":\"hard\",\"t\":\"Super Pack of 40 Superbucks!\",\"p\":0.99,\"d\":66,\"op\":2.49,\"r\":{\"1\":{\"money\":40}}},\"1012\":{\"i\":1012,\"pt\":\"hard\",\"t\":\"Hot Offer!\",\"p\":2.99,\"d\":60,\"op\":7.49,\"r\":{\"1\":{\"money\":60}}},\"1013\":{\"i\":1013,\"pt\":\"hard\",\"t\":\"Super Pack of 80 Superbucks!\",\"p\":2.99,\"d\":40,\"op\":4.99,\"r\":{\"1\":{\"money\":80}}},\"1014\":{\"i\":1014,\"pt\":\"hard\",\"t\":\"Super Pack of 160 Superbucks!\",\"p\":3.49,\"d\":40,\"op\":8.69,\"r\":{\"1\":{\"money\":160}}}},\"ofl\":{\"l\":[1011,1012,1013,1014,1000],\"s\":1011},\"sm\":false,\"pm\":{\"soft\":{\"30998\":{\"count\":10,\"type\":\"ask\"},\"30999\":{\"price\":0.5,\"count\":2,\"type\":\"\"}},\"hard\":{\"13\":{\"price\":\"2.49\",\"count\":\"100\",\"type\":\"add\",\"title\":\"+100 Groceries\"},\"16\":{\"price\":\"0.49\",\"count\":\"3600\",\"type\":\"infinity\",\"title\":\"+1h Unlimited\"},\"17\":{\"price\":\"1.29\",\"count\":\"10800\",\"type\":\"infinity\",\"title\":\"+3h Unlimited\"}}},\"ap\":{\"rh\":[],\"sh\":[],\"ht\":0,\"rl\":[]},\"su\":-1881859,\"q\":{\"q\":{\"a\":0,\"m\":{\"c\":0,\"g\":0}}},\"a\":{\"a\":[],\"b\":[],\"c\":[],\"d\":0,\"mai\":1,\"ai\":0},\"m\":[],\"vq\":[],\"bk\":{\"c\":1}},\"md5\":\"95864a3125b73aabc8842dcd58a46caf\"}";

        /* DEAFULT FLASHVARS INFO */
        public const string DEFAULT_FLASHVARS = "{\"init\":{\"USER_ID\":\"\",\"AUTH_KEY\":\"\", \"SIGNATURE\":\"\", \"URL_FOR_LOGGING\": \"https://game.example/mo/lo\", \"REQUEST_URL\":\"https://game.example\",  \"STAT_URL\":\"https://game.example/stat/\", \"RESPONSE_MAX_TIME\":0,\"DEFAULT_ATTEMPTS_LOAD\":0,\"REDIRECT_URI\":\"https://app.example/game/\",    \"PERMS\":\"\",\"VERSION_OFFERS\":\"1.0.0\",\"ACTIVE_CLIENT_VERSION\":\"0.0.0\",\"GAME_LINK\":\"https://app.example/game/\",    \"STATISTIC_SERVER\":\"https://metrics.example/analytic/event/receivetest/\",\"REGISTER_TIME\":\"\",\"VERSION\":\"1.0.0\",\"TEST_MODE\":0,\"APP_ID\":\"YOUR_APP_ID\",\"GROUP_ID\":\"YOUR_GROUP_ID\",\"SOCIAL_NETWORK\":\"FB\",\"SESSION\":0,\"HOST\":\"game-test.example\",\"IS_REGISTER\":true,\"HTTP_SERVER_UNIXTIME\":1519650084,\"INSIDE_ANALYTIC_VERSION\":\"7\",\"STATISTIC_SERVER_DB\":10,\"REPORT_ERROR_LINK\":\"https://community.example/group\",\"DEV2DEV_KEY\":\"YOUR_DEVTODEV_KEY\",\"GAME_GUID\":\"\",\"ANALYTIC_GAME_NAME\":\"KitchenRestaurant2\",\"ANALYTIC_PLATFORM_NAME\":\"\",\"SOCIAL_USER_ID\":\"\",\"CURRENT_TIME\":\"\",\"CURRENT_TIMESTAMP\":1519657284,\"GROUP_LINK\":\"https://community.example/group\",\"DOMAIN\":\"game.example\",\"SECONDS_TO_MARGE_PROGRESS \":\"30\",\"MERGE_AFTER_LVL_END \":\"1\"},\"auth\":{\"ofl\":{},\"ur\":[],\"vq\":[], \"ap\":{\"rh\":[],\"sh\":[],\"ht\":1519682400,\"rl\":[]},\"a\":{\"a\":[],\"b\":[],\"c\":[],\"d\":0,\"mai\":1,\"ai\":0},\"m\":[]}}";

        /* DEFAULT PROGRESS INFO */
		public const string DEFAULT_PROGRESS = "{\"u\":{\"h\":2,\"g\":2200,\"m\":0,\"k\":0,\"e\":50,\"et\":1519216276,\"me\":50,\"lt\":1519216273,\"t\":{\"gf1\":[101]},\"vq\":[],\"ua\":[],\"ul\":[],\"sg\":[],\"td\":[],\"ie\":0,\"x\":0,\"ni\":\"\",\"nn\":\"\",\"tr\":0,\"d\":0,\"dr\":0,\"drt\":1519164000,\"v\":[],\"y\":\"1988-03-08\",\"p\":0,\"dl\":[],\"gu\":\"f458c5a8-f856-4f56-8ed1-4fbd5bc91cd8\",\"ggu\":\"\",\"a\":null,\"f\":null,\"c\":[]},\"p\":{\"m\":[],\"bm\":[],\"c\":0,\"b\":0,\"ch\":[{\"s\":1,\"i\":0}],\"ce\":[],\"e\":0,\"d\":0},\"g\":{\"g\":[]},\"t\":{\"t\":{},\"c\":[]},\"i\":{\"e\":[],\"i\":{\"1\":{\"c\":3},\"4\":{\"c\":3},\"5\":{\"c\":3},\"30202\":{\"c\":1}}},\"ur\":{\"u\":[]},\"pr\":{\"u\":[]}}";

        /* DEFAULT USERS */
		public const string DEFAULT_USERS = @"[{ ""id"":""5873"", 
                                        ""firstname""   : ""Пётр"",
                                        ""lastname""   : ""Образцов"",
                                        ""imageUrl""   : ""https://avatars.example/normal/user1.jpg"",
                                        ""bigImageUrl""   : ""https://avatars.example/normal/user1.jpg"",
                                        ""gender""   : ""1"",
                                        ""birthday""   : ""1.4.1986""}, 
                                        { ""id"":""1488"", 
                                        ""firstname""   : ""Иван"",
                                        ""lastname""   : ""Примеров"",
                                        ""imageUrl""   : ""https://avatars.example/big/user2.jpg"",
                                        ""bigImageUrl""   : ""https://avatars.example/big/user2.jpg"",
                                        ""gender""   : ""1"",
                                        ""birthday""   : ""1.4.1986""},
                                        { ""id"":""6666"", 
                                        ""firstname""   : ""John"",
                                        ""lastname""   : ""Sample"",
                                        ""imageUrl""   : ""https://avatars.example/big/user3.jpg"",
                                        ""bigImageUrl""   : ""https://avatars.example/big/user3.jpg"",
                                        ""gender""   : ""1"",
                                        ""birthday""   : ""1.4.1986""},
                                        { ""id"":""4222"", 
                                        ""firstname""   : ""Peter"",
                                        ""lastname""   : ""Tester"",
                                        ""imageUrl""   : ""https://avatars.example/big/user4.jpg"",
                                        ""bigImageUrl""   : ""https://avatars.example/big/user4.jpg"",
                                        ""gender""   : ""1"",
                                        ""birthday""   : ""1.4.1986""}]";

		/// <summary>
		/// In DEFAULT_AI, the "u" object keeps an empty list under this same "bo" key.
		/// </summary>
		public const string TAG_BOUGHT_OFFERS = "bo";
        /// <summary>
        /// Only "1008" of these ids appears among DEFAULT_AI's "of" offers; "1010", "1015" and
        /// "1016" have no entry there. An array cannot be const in C#, which is why this is a
        /// static field.
        /// </summary>
        public static string[] ONETIME_OFFERS_LIST = new[] { "1008", "1010", "1015", "1016" };
    }
}
