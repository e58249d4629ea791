using UnityEngine;

namespace utils {
    /// <summary>
    /// What kind of device the game runs on, read off the screen's proportions: tablets have
    /// squarer screens (4:3, 16:10) than phones (16:9 and longer).
    /// </summary>
    public static class DeviceInfo {
        public static bool IsTablet() {
            float longSide = Mathf.Max(Screen.width, Screen.height);
            float shortSide = Mathf.Min(Screen.width, Screen.height);
            return shortSide > 0 && longSide / shortSide < 1.7f;
        }
    }
}
