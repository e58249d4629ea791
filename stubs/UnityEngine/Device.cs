// Stand-in for UnityEngine.Screen, Input, SystemInfo and DeviceType (Unity engine): a fixed
// landscape phone screen, the touch the host's tap gives (the host presses objects directly), and
// the description of the machine the program runs on.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public static class Input
    {
        /// <summary>Where the last touch was, in screen pixels from the bottom left.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>Set by the host for the one frame in which a touch begins.</summary>
        public static bool touchBegan;

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && touchBegan;
        }
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }

        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return "Unknown"; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsMemorySize { get { return 0; } }
    }
}
