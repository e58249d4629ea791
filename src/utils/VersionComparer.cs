namespace utils {
    public static class VersionComparer {

        /// <summary>
        /// Whether currentVersion is activeVersion or newer, comparing the dot-separated numbers in
        /// order: "1.10" is newer than "1.9", and a missing or non-numeric part counts as 0.
        /// </summary>
        public static bool isCurrentVersionActual(string activeVersion, string currentVersion) {
            string[] active = (activeVersion ?? string.Empty).Split('.');
            string[] current = (currentVersion ?? string.Empty).Split('.');
            for (int i = 0; i < active.Length || i < current.Length; i++) {
                int a = part(active, i);
                int c = part(current, i);
                if (a != c) {
                    return c > a;
                }
            }
            return true;
        }

        private static int part(string[] parts, int index) {
            int value;
            return index < parts.Length && int.TryParse(parts[index], out value) ? value : 0;
        }
    }
}
