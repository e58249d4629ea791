namespace utils {
    /// <summary>
    /// A rectangle as Flash kept it: the corner at (x, y) and its size.
    /// </summary>
    public class Rectangle {
        public float x;
        public float y;
        public float width;
        public float height;
    }

    /// <summary>
    /// Edges of a Rectangle in Unity's y-up coordinates, where y is the bottom edge.
    /// </summary>
    public static class RectAdapter {
        public static float bottom(Rectangle rect) {
            return rect.y;
        }

        public static float top(Rectangle rect) {
            return rect.y + rect.height;
        }

        public static float right(Rectangle rect) {
            return rect.x + rect.width;
        }
    }
}
