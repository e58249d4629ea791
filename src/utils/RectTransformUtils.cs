namespace UnityEngine {
    /// <summary>
    /// Sizes of UI objects, in namespace UnityEngine because their callers import only that. A
    /// Transform that is not a RectTransform has no layout size and measures 0.
    /// </summary>
    public static class RectTransformUtils {

        public static float GetWidth(this Transform transform) {
            RectTransform rectTransform = transform as RectTransform;
            return rectTransform != null ? rectTransform.rect.width : 0f;
        }

        public static float GetHeight(this Transform transform) {
            RectTransform rectTransform = transform as RectTransform;
            return rectTransform != null ? rectTransform.rect.height : 0f;
        }

        /// <summary>
        /// Keeps the current anchors, as SetSizeWithCurrentAnchors does.
        /// </summary>
        public static void SetWidth(this RectTransform transform, float width) {
            transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        }

        public static void SetDefaultScale(RectTransform transform) {
            transform.localScale = Vector3.one;
        }
    }
}
