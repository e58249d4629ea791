// Stands in for the ironSource ads SDK (IronSource.Agent, IronSourceEvents, IronSourceConfig,
// IronSourceAdUnits, IronSourcePlacement, IronSourceError). Once initialized with the rewarded
// video unit, a rewarded video is always available; showing it raises what a watched video raises:
// opened, rewarded (each placement rewards one item named after it) and closed. Once initialized
// with the offer wall unit, the offer wall is available; showing it raises what an opened and then
// closed offer wall raises. No offer can be completed here: asking for credits answers none.
using System;
using System.Collections.Generic;

public class IronSource
{
    private static readonly IronSource _agent = new IronSource();

    public static IronSource Agent
    {
        get { return _agent; }
    }

    private bool _rewardedVideo, _offerwall;

    public static string unityVersion()
    {
        return "stand-in";
    }

    public void reportAppStarted()
    {
    }

    public string getAdvertiserId()
    {
        return "";
    }

    public void validateIntegration()
    {
    }

    public void init(string appKey, params string[] adUnits)
    {
        // No availability event is raised here; the SDK raises them once ads load, so code waiting
        // for one never hears it.
        _rewardedVideo = Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0;
        _offerwall = Array.IndexOf(adUnits, IronSourceAdUnits.OFFERWALL) >= 0;
    }

    public void onApplicationPause(bool isPaused)
    {
    }

    public bool isRewardedVideoAvailable()
    {
        return _rewardedVideo;
    }

    public bool isRewardedVideoPlacementCapped(string placementName)
    {
        return false;
    }

    /// <summary>Shows the default placement's video.</summary>
    public void showRewardedVideo()
    {
        showRewardedVideo("DefaultRewardedVideo");
    }

    public void showRewardedVideo(string placementName)
    {
        // Opened, rewarded and closed are raised at once, inside this call; the SDK raises them
        // later, as the ad plays and closes.
        if (_rewardedVideo)
            IronSourceEvents.rewardedVideoWatched(new IronSourcePlacement(placementName, 1));
        else
            IronSourceEvents.rewardedVideoShowFailed();
    }

    public bool isOfferwallAvailable()
    {
        return _offerwall;
    }

    public void showOfferwall()
    {
        if (_offerwall)
            IronSourceEvents.offerwallShown();
        else
            IronSourceEvents.offerwallShowFailed();
    }

    public void getOfferwallCredits()
    {
        IronSourceEvents.offerwallCreditsFailed();
    }
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;
    public static event Action onOfferwallClosedEvent;
    public static event Action onOfferwallOpenedEvent;
    public static event Action<IronSourceError> onOfferwallShowFailedEvent;
    public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
    public static event Action<IronSourceError> onGetOfferwallCreditsFailedEvent;
    public static event Action<bool> onOfferwallAvailableEvent;

    private static IronSourceError noAds()
    {
        return new IronSourceError(509, "No ads to show");
    }

    internal static void rewardedVideoWatched(IronSourcePlacement placement)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void rewardedVideoShowFailed()
    {
        onRewardedVideoAdShowFailedEvent?.Invoke(noAds());
    }

    internal static void offerwallShown()
    {
        onOfferwallOpenedEvent?.Invoke();
        onOfferwallClosedEvent?.Invoke();
    }

    internal static void offerwallShowFailed()
    {
        onOfferwallShowFailedEvent?.Invoke(noAds());
    }

    internal static void offerwallCreditsFailed()
    {
        onGetOfferwallCreditsFailedEvent?.Invoke(noAds());
    }
}

public sealed class IronSourceConfig
{
    public static readonly IronSourceConfig Instance = new IronSourceConfig();

    public bool clientSideCallbacks { get; private set; }

    public void setClientSideCallbacks(bool status)
    {
        clientSideCallbacks = status;
    }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string OFFERWALL = "offerwall";
}

public sealed class IronSourcePlacement
{
    private readonly string _rewardName;
    private readonly int _rewardAmount;

    public IronSourcePlacement(string rewardName, int rewardAmount)
    {
        _rewardName = rewardName;
        _rewardAmount = rewardAmount;
    }

    public string getRewardName()
    {
        return _rewardName;
    }

    public int getRewardAmount()
    {
        return _rewardAmount;
    }
}

public sealed class IronSourceError
{
    private readonly int _code;
    private readonly string _description;

    public IronSourceError(int code, string description)
    {
        _code = code;
        _description = description;
    }

    public int getCode()
    {
        return _code;
    }

    public string getDescription()
    {
        return _description;
    }
}
