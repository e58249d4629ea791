// Stand-in for UnityEngine.Application and UnityEngine.Debug (Unity engine). The host sets
// persistentDataPath; the platform is the editor's. Debug prints to standard output and raises
// Application.logMessageReceived as Unity does. OpenURL records the address instead of opening it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _persistentDataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Where PlayerPrefs and the game's files are kept; the host sets it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                    _persistentDataPath = Path.Combine(Path.GetTempPath(), "kitchen-data");
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            // Settable here so the host can choose the folder; in Unity it is read-only and fixed
            // per application.
            set { _persistentDataPath = value; }
        }

        public static string temporaryCachePath
        {
            get
            {
                // Kept under persistentDataPath here, where Unity gives a separate cache folder.
                string path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.WindowsEditor; }
        }

        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.kitchen.game";
        public static string productName { get; set; } = "Kitchen";
        public static string unityVersion { get; } = "2019.4.0f1";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static ApplicationSandboxType sandboxType { get; } = ApplicationSandboxType.NotSandboxed;
        public static bool genuine { get; } = true;
        public static bool genuineCheckAvailable { get; } = false;
        /// <summary>The host runs the game, never the editor's edit mode.</summary>
        public static bool isPlaying { get; } = true;

        /// <summary>Addresses the game asked to open, in order.</summary>
        public static readonly List<string> openedUrls = new List<string>();

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            openedUrls.Add(url);
        }

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>The device's advertising identifier (made from its unique id), tracking enabled.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            // The callback runs before this returns, unlike Unity, which calls it back later.
            delegateMethod(SystemInfo.deviceUniqueIdentifier.Substring(0, 32), true, string.Empty);
            return true;
        }

        internal static void raiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        private static void write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
            Console.Out.WriteLine(prefix + text);
            // Plain logs get an empty stack trace and the rest the current call stack; Unity by
            // default passes a script stack trace for plain logs too.
            Application.raiseLog(text, type == LogType.Log ? "" : Environment.StackTrace, type);
        }

        public static void Log(object message) { write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { write(LogType.Exception, exception); }
    }

    /// <summary>
    /// Lacks Unity's Assert, so Warning, Log and Exception are each one lower than Unity's values.
    /// </summary>
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum ApplicationSandboxType
    {
        NotSandboxed
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }
}
