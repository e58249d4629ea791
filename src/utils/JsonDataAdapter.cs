using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace utils {
    /// <summary>
    /// Reads LitJson data the way the Flash original read plain objects. Each method works as a
    /// static call or as an extension on JsonData.
    /// </summary>
    public static class JsonDataAdapter {

        /// <summary>
        /// Only an object has properties: null, arrays and plain values give false.
        /// </summary>
        public static bool hasOwnProperty(this JsonData data, string key) {
            return data != null && data.IsObject && data.ContainsKey(key);
        }

        public static void removeProperty(this JsonData data, string key) {
            if (hasOwnProperty(data, key)) {
                ((IDictionary)data).Remove(key);
            }
        }

        /// <summary>
        /// The items of an array, or the values of an object in insertion order; anything else gives an
        /// empty array.
        /// </summary>
        public static JsonData[] toArray(this JsonData data) {
            var result = new List<JsonData>();
            if (data != null && (data.IsArray || data.IsObject)) {
                foreach (object item in (IEnumerable)(data.IsArray ? (IList)data : ((IDictionary)data).Values)) {
                    result.Add((JsonData)item);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Each item of an array as text, e.g. [1, "a"] gives "1", "a".
        /// </summary>
        public static string[] extractStringArray(this JsonData data) {
            JsonData[] items = toArray(data);
            var result = new string[items.Length];
            for (int i = 0; i < items.Length; i++) {
                result[i] = items[i].ToString();
            }
            return result;
        }

        public static int toInt(this JsonData data) {
            return (int)toLong(data);
        }

        /// <summary>
        /// Reads a number stored as int, long, double (truncated) or numeric string.
        /// </summary>
        public static long toLong(this JsonData data) {
            if (data.IsInt) {
                return (int)data;
            }
            if (data.IsLong) {
                return (long)data;
            }
            if (data.IsDouble) {
                return (long)(double)data;
            }
            return (long)double.Parse(data.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
