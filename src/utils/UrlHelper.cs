using UnityEngine;

namespace utils {
    public static class UrlHelper {

        /// <summary>
        /// Opens urlFormat with "_" and the language code in place of {0}, e.g. "terms{0}.html"
        /// and "en" open "terms_en.html".
        /// </summary>
        public static void openLocalizedUrl(string urlFormat, string language) {
            Application.OpenURL(string.Format(urlFormat, "_" + language));
        }
    }
}
