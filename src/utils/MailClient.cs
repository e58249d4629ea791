using System;
using UnityEngine;

namespace utils {
    public static class MailClient {

        /// <summary>
        /// Opens a new mail to the support address, its body filled with what support needs to
        /// find the player: user id, server and client time, language and game version.
        /// </summary>
        public static void send(string serverTimestamp, string clientTimestamp, string mail, string userId, string locale) {
            string body = string.Format("\n\nUser ID: {0}\nServer time: {1}\nClient time: {2}\nLanguage: {3}\nVersion: {4}",
                userId, serverTimestamp, clientTimestamp, locale, Application.version);
            Application.OpenURL("mailto:" + mail + "?subject=" + Uri.EscapeDataString("Support " + userId) + "&body=" + Uri.EscapeDataString(body));
        }
    }
}
