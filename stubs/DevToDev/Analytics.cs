// Stands in for the devtodev analytics SDK (namespace DevToDev). Nothing is sent: every call is kept
// in Analytics.events, in order, where a test can read it.
using System.Collections.Generic;

namespace DevToDev
{
    public static class Analytics
    {
        /// <summary>One call of the SDK: its method name and arguments.</summary>
        public sealed class Event
        {
            public readonly string name;
            public readonly object[] args;

            public Event(string name, object[] args)
            {
                this.name = name;
                this.args = args;
            }

            public override string ToString()
            {
                return name + "(" + string.Join(", ", args) + ")";
            }
        }

        public static readonly List<Event> events = new List<Event>();

        public static readonly User ActiveUser = new User();

        public static string ApplicationVersion { get; set; }

        public static string UserId { get; set; }

        private static void record(string name, params object[] args)
        {
            events.Add(new Event(name, args));
        }

        public static void Initialize(string appKey, string secretKey)
        {
            // The secret key is dropped here, so a test sees only the app key, while the real SDK
            // uses both keys to initialize.
            record("Initialize", appKey);
        }

        public static void StartSession()
        {
            record("StartSession");
        }

        public static void EndSession()
        {
            record("EndSession");
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            record("CustomEvent", eventName, eventParams);
        }

        public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, Dictionary<string, int> resources)
        {
            record("InAppPurchase", purchaseId, purchaseType, purchaseAmount, resources);
        }

        public static void RealPayment(string paymentId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            record("RealPayment", paymentId, inAppPrice, inAppName, inAppCurrencyISOCode);
        }

        public static void CurrencyAccrual(int amount, string currencyName, AccrualType accrualType)
        {
            record("CurrencyAccrual", amount, currencyName, accrualType);
        }

        public static void LevelUp(int level, Dictionary<string, int> resources)
        {
            record("LevelUp", level, resources);
        }

        public static void CurrentLevel(int level)
        {
            record("CurrentLevel", level);
        }

        public static void Tutorial(int step)
        {
            record("Tutorial", step);
        }

        public static void StartProgressionEvent(string locationName, LocationEventParams eventParams)
        {
            record("StartProgressionEvent", locationName, eventParams);
        }

        public static void EndProgressionEvent(string locationName, LocationEventParams eventParams)
        {
            record("EndProgressionEvent", locationName, eventParams);
        }

        public static void SocialNetworkConnect(SocialNetwork socialNetwork)
        {
            record("SocialNetworkConnect", socialNetwork);
        }

        public static void SocialNetworkPost(SocialNetwork socialNetwork, string reason)
        {
            record("SocialNetworkPost", socialNetwork, reason);
        }
    }

    /// <summary>The current user's profile as the game reports it.</summary>
    public sealed class User
    {
        public string Photo { get; set; }
        public Gender Gender { get; set; }
        public int Age { get; set; }
    }

    public sealed class CustomEventParams
    {
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void AddParam(string key, int value)
        {
            values[key] = value;
        }

        public void AddParam(string key, string value)
        {
            values[key] = value;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (KeyValuePair<string, object> p in values)
                parts.Add(p.Key + "=" + p.Value);
            return "{" + string.Join(", ", parts) + "}";
        }
    }

    public sealed class LocationEventParams
    {
        public bool successfulCompletion { get; private set; }
        public Dictionary<string, int> earned { get; private set; }
        public Dictionary<string, int> spent { get; private set; }

        public void SetSuccessfulCompletion(bool isSuccessful)
        {
            successfulCompletion = isSuccessful;
        }

        public void SetEarned(Dictionary<string, int> resources)
        {
            earned = new Dictionary<string, int>(resources);
        }

        public void SetSpent(Dictionary<string, int> resources)
        {
            spent = new Dictionary<string, int>(resources);
        }
    }

    public enum AccrualType
    {
        Earned,
        Purchased
    }

    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

    public enum SocialNetwork
    {
        Facebook
    }
}
