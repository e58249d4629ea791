/*
 * Builds the gzip file name used to export a log file, joining the product name, app version, user
 * id and the bare log file name; for example "Game", "1.2", "42" and "/logs/a.txt" give
 * "Game_v1.2_42_a.txt.gz".
 */
using System.IO;
using UnityEngine;

namespace LogSupport.helpers
{
    public static class LogExternalNameBuilder
    {
        public static string getExternalName(string userId, string logFile)
        {
            Debug.Log("FILE: " + logFile);
            var fileName = string.Format("{0}_v{1}_{2}_{3}.gz", getFileNameSafeProductName(), Application.version, userId, Path.GetFileName(logFile));

            return fileName;
        }

        /// <summary>
        /// Spaces and colons become underscores, so "My Game: X" gives "My_Game__X".
        /// </summary>
        private static string getFileNameSafeProductName()
        {
            var productName = Application.productName;
            productName = productName.Replace(' ', '_');
            productName = productName.Replace(':', '_');
            return productName;
        }
    }
}
