/*
 * Small static helpers for the local server: removing properties from a JsonData object, rounding
 * a double and formatting a Unix time.
 */
using Engine.Net;
using System;
using UnityEngine;

namespace Server
{
    public static class SUtils
    {
        /// <summary>
        /// Removes the entries with the given ids from the caller's object.
        /// </summary>
        public static void unset(LitJson.JsonData items, string[] itemsIds)
        {
            for (int i = 0; i < itemsIds.Length; i++)
            {
                utils.JsonDataAdapter.removeProperty(items, itemsIds[i]);
            }
        }

        public static void debugParams(URLRequest request, string commandId)
        {

        }

        public static int round(this Double value)
        {
            // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
            return  (int) Math.Round(value);
        }

        public static string timestampToHumanDate(double timestamp)
        {
            var dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            //Add timestamp value
            dt = dt.AddSeconds(timestamp);
            // The timestamp is read as seconds after the Unix epoch with no time-zone conversion,
            // and the output format follows the current culture.
            string res = dt.ToShortDateString() + " " + dt.ToShortTimeString();

            return res;
        }
    }
}
