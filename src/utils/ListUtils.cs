using System.Collections.Generic;

namespace utils {
    public static class ListUtils {

        /// <summary>
        /// Cuts the list down to size items, or pads it with default values up to size.
        /// </summary>
        public static void Resize<T>(List<T> list, int size) {
            if (list.Count > size) {
                list.RemoveRange(size, list.Count - size);
            }
            while (list.Count < size) {
                list.Add(default(T));
            }
        }
    }
}
