namespace utils {
    public static class RedirectUtils {

        /// <summary>
        /// Asks the phone whether the app with that Android bundle id or iOS url scheme is
        /// installed. Outside a phone there is none to ask, so no app counts as installed.
        /// </summary>
        public static bool IsAppInstalled(string bundleId, string iosSchemeId) {
            return false;
        }
    }
}
