/*
 * Static pass-through to Unity PlayerPrefs for deleting, saving, and reading or writing int, float
 * and string values, plus two key-name constants; the constructor holds no state.
 */
using UnityEngine;

namespace Server
{
    public class PlayerPrefsModifyHelper
    {
        public const string TUTORIAL_STATUS       = "tutorialStatus";
        public const string LAST_LOGIN_TIME       = "lastLoginTime";

        public PlayerPrefsModifyHelper() {}

        public static void DeleteAll()
        {
            // Removes every stored key, including those named by the constants here.
            PlayerPrefs.DeleteAll();
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public static void Save()
        {
            // Writes pending PlayerPrefs changes to disk; otherwise Unity writes them on quit.
            PlayerPrefs.Save();
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        /// <summary>
        /// This and the other getters return the given default when the key is absent.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int newValue)
        {
            PlayerPrefs.SetInt(key, newValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string newValue)
        {
            PlayerPrefs.SetString(key, newValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public static void SetFloat(string key, float newValue)
        {
            PlayerPrefs.SetFloat(key, newValue);
        }
    }
}
