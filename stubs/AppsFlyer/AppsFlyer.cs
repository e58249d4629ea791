// Stands in for the AppsFlyer SDK's static AppsFlyer class. Nothing is sent: every tracked event is
// kept in AppsFlyer.events, in order, where a test can read it.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> events = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setAppID(string id)
    {
    }

    public static void init(string key, string callbackObject)
    {
    }

    public static void enableUninstallTracking(string senderId)
    {
    }

    public static void updateServerUninstallToken(string token)
    {
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
    }
}
