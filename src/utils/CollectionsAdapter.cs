/*
 * List and array extension methods named pop, shift, join, concat and removeAllFrom, with null
 * lists returning a default value instead of throwing.
 */
using System.Collections.Generic;
using System;
using System.Text;

namespace utils {
    public static class CollectionsAdapter {

        public static T pop<T>(this List<T> list) {
            if (list != null) {
                // A null list returns default(T). An empty list throws here, because index -1 is
                // out of range.
                T result = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                return result;
            }
            return default(T);
        }

        public static T shift<T>(this List<T> list) {
            if (list != null) {
                // Removing index 0 moves every remaining element down one place, so each call
                // costs time that grows with the list length.
                T result = list[0];
                list.RemoveAt(0);
                return result;
            }
            return default(T);
        }

        /// <summary>
        /// For example, [1,2,3] with ", " gives "1, 2, 3". A null or empty list gives an empty
        /// string.
        /// </summary>
        public static String join<T>(this List<T> list, String separator) {
            StringBuilder sb = new StringBuilder();
            if (list != null) {
                for (int i = 0; i < list.Count; i++) {
                    if (i != 0) {
                        sb.Append(separator);
                    }
                    sb.Append(list[i]);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Neither argument is null-checked, so a null array throws when its Length is read.
        /// </summary>
        public static T[] concat<T>(this T[] arr, T[] addition) {
            var result = new T[arr.Length + addition.Length];
            Array.Copy(arr, result, arr.Length);
            Array.Copy(addition, 0, result, arr.Length, addition.Length);
            return result;
        }

        /// <summary>
        /// For example, Count 5 and indexFrom 2 remove indices 2 to 4, while an indexFrom of 5 or
        /// more removes nothing.
        /// </summary>
        public static void removeAllFrom<T>(this List<T> list, Int32 indexFrom) {
            if (list != null) {
                Int32 len = list.Count - indexFrom;
                if (len > 0) {
                    list.RemoveRange(indexFrom, len);
                }
            }
        }
    }
}
