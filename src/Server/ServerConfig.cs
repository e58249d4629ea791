/*
 * Holds fixed values for energy, starting balances, booster IDs and item IDs.
 */
namespace Server
{
	public static class ServerConfig
	{
		public const int MAX_ENERGY = 50; // Maximum energy user can have.
        public const int ENERGY_RESTORE_TIME = 360; // Time needed to get single energy.
        /// <summary>
        /// Starting balances; ENERGY_START equals MAX_ENERGY, so a new user starts full, and
        /// refilling from 0 to 50 takes 50 × 360 = 18000 time units.
        /// </summary>
        public const int GOLD_START = 2200;
        public const int MONEY_START = 0;
        public const int ENERGY_START = 50;
        public const int KEYS_START = 0;
        public const int START_LEVEL_PRODUCTS_MINIMUM = 10;

        // Boosters.
        public const int BOOST_1 = 1;
        public const int BOOST_4 = 4;
        public const int BOOST_5 = 5;
        /// <summary>
        /// Values add 30000 to the number in the name, so BOOST_200 is 30200.
        /// </summary>
        public const int BOOST_200 = 30200;
        public const int BOOST_202 = 30202;
        public const int BOOST_204 = 30204;

		// Items.
		public const string ITEM_KEYS = "30900";
		/// <summary>
		/// Item IDs are strings, unlike the int boosters; ItemIds in utils holds the same strings
		/// under other names.
		/// </summary>
		public const string ITEM_ENERGY = "30999";
		public const string ITEM_UNLOCK_POSITION = "31000";
		public const string ITEM_PRODUCTS_REQUEST = "30998";
	}
}
