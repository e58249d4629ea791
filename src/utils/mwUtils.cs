using System;
using app;
using Engine.Localization;
using UnityEngine;

namespace utils {
    /// <summary>
    /// Shared helpers of the kitchen code: library clips by name and countdown texts.
    /// </summary>
    public class mwUtils {
        private readonly ILibrary _library;

        public mwUtils(ILibrary library) {
            _library = library;
        }

        /// <summary>
        /// A new instance of the library clip of that name.
        /// </summary>
        public Transform findMovieClip(string name) {
            return _library.createMovieClip(name);
        }

        /// <summary>
        /// Formats seconds as a clock, e.g. 3725 gives "1:02:05" and 65 gives "0:01:05", or "01:05"
        /// when alwaysShowHours is false. With localization, whole days come first with the "DAY"
        /// text, e.g. "2 DAY 3:00:00"; without it the hours go past 24. Fractions and negative
        /// values count as 0.
        /// </summary>
        public static string SecToTime(double seconds, bool alwaysShowHours = true, ILocalization localization = null) {
            long total = Math.Max(0, (long)seconds);
            long days = localization != null ? total / 86400 : 0;
            long hours = total / 3600 - days * 24;
            string clock = hours > 0 || alwaysShowHours
                ? string.Format("{0}:{1:00}:{2:00}", hours, total / 60 % 60, total % 60)
                : string.Format("{0:00}:{1:00}", total / 60 % 60, total % 60);
            return days > 0 ? days + " " + localization["DAY"] + " " + clock : clock;
        }
    }

    public static class mwUtilsExtensions {
        public static string SecToTime(this double seconds) {
            return mwUtils.SecToTime(seconds);
        }
    }
}
