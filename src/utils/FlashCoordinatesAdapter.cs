namespace utils {
    /// <summary>
    /// Flash's y axis points down and Unity's points up; x is the same in both.
    /// </summary>
    public static class FlashCoordinatesAdapter {
        public static float yToUnity(float y) {
            return -y;
        }

        /// <summary>
        /// Turns a Flash rectangle, whose y is its top edge, into a Unity one in place, whose y is
        /// its bottom edge.
        /// </summary>
        public static void rectToUnity(Rectangle rect) {
            rect.y = -(rect.y + rect.height);
        }
    }
}
