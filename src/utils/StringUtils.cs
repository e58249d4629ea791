namespace utils {
    public static class StringUtils {

        /// <summary>
        /// The localized text of key with "%COUNT%" replaced by count and "%ENDING%" by the Russian
        /// plural ending for it: "" after 1, 21, 31..., "а" after 2-4, 22-24..., "ов" otherwise
        /// (11-14 included): "1 предмет", "3 предмета", "5 предметов".
        /// </summary>
        public static string getTextWithEndingOvA(string key, int count) {
            int lastTwo = count % 100;
            int last = count % 10;
            string ending = lastTwo >= 11 && lastTwo <= 14 ? "ов" : last == 1 ? "" : last >= 2 && last <= 4 ? "а" : "ов";
            return app.Game.instance.getText(key).Replace("%COUNT%", count.ToString()).Replace("%ENDING%", ending);
        }
    }
}
