namespace utils {
    /// <summary>
    /// Durations in words, with the unit names set for the active language (empty until set).
    /// </summary>
    public static class DateFormater {
        private const long MINUTE = 60;
        private const long HOUR = 60 * MINUTE;
        private const long DAY = 24 * HOUR;
        private const long YEAR = 365 * DAY;

        private static string[] _units = { "", "", "", "", "" };

        /// <summary>
        /// Unit names, from seconds up to years.
        /// </summary>
        public static void setStrings(string seconds, string minutes, string hours, string days, string years) {
            _units = new[] { years, days, hours, minutes, seconds };
        }

        /// <summary>
        /// The largest unit that is not zero and the one below it, as "value unit" joined by
        /// separator, e.g. 90061 seconds give "1 DAY^1 HOUR"; under a minute gives minutes and
        /// seconds ("0 MINETS^30 SECONDS").
        /// </summary>
        public static string getFormatedDuration(long seconds, string separator) {
            long[] values = { seconds / YEAR, seconds % YEAR / DAY, seconds % DAY / HOUR, seconds % HOUR / MINUTE, seconds % MINUTE };
            int i = 0;
            while (i < 3 && values[i] == 0) {
                i++;
            }
            return values[i] + " " + _units[i] + separator + values[i + 1] + " " + _units[i + 1];
        }
    }
}
