using Engine.Net;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Server
{
    public static class SUtils
    {
        /// <summary>
        /// Removes entries by matching ids to the keys in the comma-split JSON text, so a comma
        /// inside a value splits that value in two.
        /// </summary>
        public static void unset(LitJson.JsonData items, string[] itemsIds)
        {
            string buffer = items.ToJson();
            string resultString = buffer.Substring(1, buffer.Length - 2);

            string[] resultArray = resultString.Split(',');
            List<string> tmpList = resultArray.ToList();

            for (int i = 0; i < itemsIds.Length; i++)
            {
                for (int j = 0; j < tmpList.Count; j++)
                {
                    if (tmpList[j].StartsWith("\"" + itemsIds[i] + "\":"))
                    {
                        tmpList.RemoveAt(j--);
                    }
                }
            }

            resultArray = tmpList.ToArray();

            string res = "{";

            for (int i = 0; i < resultArray.Length; i++)
            {
                res += resultArray[i] + ",";
            }

            res += "}";

            res = res.Replace(",}", "}");

            // Copy the remaining entries back into the caller's object.
            LitJson.JsonData parsed = externalLib.Json.ToObject(res);
            System.Collections.IDictionary target = (System.Collections.IDictionary)items;
            target.Clear();
            foreach (System.Collections.DictionaryEntry entry in (System.Collections.IDictionary)parsed)
            {
                target[entry.Key] = entry.Value;
            }
        }

        public static void debugParams(URLRequest request, string commandId)
        {

        }

        /// <summary>
        /// Math.Round uses banker's rounding by default: 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public static int round(this Double value)
        {
            return  (int) Math.Round(value);
        }

        /// <summary>
        /// Treats the timestamp as Unix seconds; for example, 86400 becomes 1970-01-02 00:00,
        /// formatted with the current culture.
        /// </summary>
        public static string timestampToHumanDate(double timestamp)
        {
            var dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            //Add timestamp value
            dt = dt.AddSeconds(timestamp);
            string res = dt.ToShortDateString() + " " + dt.ToShortTimeString();

            return res;
        }
    }
}
