using UnityEngine;

namespace utils {
    /// <summary>
    /// Log lines of the ads code, through Unity's log.
    /// </summary>
    public static class Logger {
        public static void log(string message, bool isError = false) {
            if (isError) {
                Debug.LogError(message);
            } else {
                Debug.Log(message);
            }
        }

        public static void logFormat(string format, params object[] args) {
            Debug.LogFormat(format, args);
        }
    }
}
