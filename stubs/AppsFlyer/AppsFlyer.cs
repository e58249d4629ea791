// Stands in for the AppsFlyer SDK's static AppsFlyer class. Nothing is sent: the settings are kept
// and every tracked event is kept in AppsFlyer.events, in order, where a test can read it.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> events = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static string devKey { get; private set; }
    public static string appId { get; private set; }
    public static string uninstallToken { get; private set; }
    public static bool uninstallTracking { get; private set; }

    public static void setAppsFlyerKey(string key)
    {
        devKey = key;
    }

    public static void setAppID(string id)
    {
        appId = id;
    }

    public static void init(string key, string callbackObject)
    {
        devKey = key;
    }

    public static void enableUninstallTracking(string senderId)
    {
        uninstallTracking = true;
    }

    public static void updateServerUninstallToken(string token)
    {
        uninstallToken = token;
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
    }
}
