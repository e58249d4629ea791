using UnityEngine;
using UnityEngine.UI;

namespace utils {
    /// <summary>
    /// Flash display-list calls (addChild, visible, alpha) done on Unity objects.
    /// </summary>
    public static class UnityAdapter {

        /// <summary>
        /// Makes child the last child of parent. With worldPositionStays the child keeps its place
        /// on screen; without it, it keeps its local position, as in Flash.
        /// </summary>
        public static void addChild(this Transform parent, Transform child, bool worldPositionStays = false) {
            child.SetParent(parent, worldPositionStays);
            child.SetAsLastSibling();
        }

        /// <summary>
        /// The first descendant of that name, searched depth first; else what Find gives (null, or
        /// the part a placeholder supplies).
        /// </summary>
        public static Transform FindChildRecursive(this Transform transform, string name) {
            return findDescendant(transform, name) ?? transform.Find(name);
        }

        private static Transform findDescendant(Transform transform, string name) {
            foreach (Transform child in transform) {
                if (child.name == name) {
                    return child;
                }
                Transform found = findDescendant(child, name);
                if (found != null) {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Detaches and destroys every child.
        /// </summary>
        public static void RemoveChildren(this Transform transform) {
            for (int i = transform.childCount - 1; i >= 0; i--) {
                GameObject child = transform.GetChild(i).gameObject;
                child.transform.SetParent(null);
                Object.Destroy(child);
            }
        }

        public static void visible(GameObject gameObject, bool value) {
            gameObject.SetActive(value);
        }

        public static bool isVisible(GameObject gameObject) {
            return gameObject.activeSelf;
        }

        public static void setAlpha(Graphic graphic, float alpha) {
            Color color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }
    }
}
