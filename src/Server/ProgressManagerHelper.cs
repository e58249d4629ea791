/*
 * Works out which UI parts need refreshing after a progress update. A static table maps a
 * top-level progress key and one of its sub-keys to an update type. checkAfterProgressUpdate
 * collects the types whose pair appears in the user data. It reports through one callback whether
 * the main menu is affected and passes each other collected type to a second callback.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using utils;

namespace Server
{
    public static class ProgressManagerHelper
    {
        /// <summary>
        /// Each key is a one-entry dictionary holding a top-level key and the sub-key to look for.
        /// These dictionaries compare by reference, so matching works by iterating the table, as
        /// checkAfterProgressUpdate does, not by building a new key to look up.
        /// </summary>
        private static Dictionary<Dictionary<string, string>, ProgressUpdateType> dataToCheck;

        static ProgressManagerHelper()
        {
            dataToCheck = new Dictionary<Dictionary<string, string>, ProgressUpdateType>();

            dataToCheck.Add(new Dictionary<string, string>{{"u", "vq"}}, ProgressUpdateType.DownPanel);
            dataToCheck.Add(new Dictionary<string, string>{{"u", "ul"}}, ProgressUpdateType.MainMenu);
            dataToCheck.Add(new Dictionary<string, string>{{"u", "ie"}}, ProgressUpdateType.TopPanel);
            dataToCheck.Add(new Dictionary<string, string>{{"i", "i"}}, ProgressUpdateType.WithoutUi);
            dataToCheck.Add(new Dictionary<string, string>{{"t", "t"}}, ProgressUpdateType.DownPanel);
            dataToCheck.Add(new Dictionary<string, string>{{"p", "m"}}, ProgressUpdateType.MainMenu);
            dataToCheck.Add(new Dictionary<string, string>{{"p", "ce"}}, ProgressUpdateType.DownPanel);
            dataToCheck.Add(new Dictionary<string, string>{{"p", "ch"}}, ProgressUpdateType.MainMenu);
            dataToCheck.Add(new Dictionary<string, string>{{"p", "bm"}}, ProgressUpdateType.MainMenu);
        }

        public static void checkAfterProgressUpdate(JsonData userData, SyncProgressManagerEvent onProgressUpdate, SyncProgressManagerUiUpdateEvent onProgressUiUpdate)
        {
            List<ProgressUpdateType> updateTypes = new List<ProgressUpdateType>();

            ICollection keys = ((IDictionary)userData).Keys;
            foreach (string key in keys)
            {
                foreach (KeyValuePair<Dictionary<string, string>, ProgressUpdateType> pair in dataToCheck)
                {
                    // Example: user data {"u": {"vq": …, "ul": …}} matches the "vq" and "ul" rules
                    // and collects DownPanel and MainMenu, each once.
                    if (pair.Key.ContainsKey(key) && JsonDataAdapter.hasOwnProperty(userData[key], pair.Key[key]))
                    {
                        ProgressUpdateType updType = dataToCheck[pair.Key];
                        if (!updateTypes.Contains(updType))
                        {
                            updateTypes.Add(updType);
                        }
                    }
                }
            }
            
            // Always called, with false when nothing matched.
            onProgressUpdate(updateTypes.Contains(ProgressUpdateType.MainMenu));

            foreach (ProgressUpdateType updateType in updateTypes)
            {
                // MainMenu was already reported through onProgressUpdate, so it is not sent again
                // as a UI update.
                if (updateType != ProgressUpdateType.MainMenu)
                    {
                        onProgressUiUpdate(updateType);
                    }
            }
        }
    }
}
