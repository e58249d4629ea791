/*
 * Static holder for the lite, full and current kitchen and clients path strings (none are assigned
 * here), the kitchen, clients and map XML names, and the animation on/off codes 10 to 13.
 */
using utils;

public static class AdditionalInfo {
        public static string liteKitchenPath;
        public static string fullKitchenPath;
        public static string currentKitchenPath;

        public static string liteClientsPath;
        public static string fullClientsPath;
        public static string currentClientsPath;

        public static string XML_KITCHEN_NAME = "kitchen";
        public static string XML_CLIENTS_NAME = "clients";
        public static string XML_MAP_NAME = "map";

        /// <summary>
        /// None of these constants is readonly or const, so any code can reassign them at runtime.
        /// </summary>
        public static int ANIMATIONS_MAP_ON = 10;
        public static int ANIMATIONS_MAP_OFF = 11;
        public static int ANIMATIONS_GAME_ON = 12;
        public static int ANIMATIONS_GAME_OFF = 13;
    }
