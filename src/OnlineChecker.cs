using System;
using Engine;
using Engine.Net;
using Kitchen;

/// <summary>
/// Runs an action that needs the game server only while the game is online; otherwise it shows
/// the no-connection window (unless told not to), which tells an unreachable server (device
/// online) from no network, and runs onOffline.
/// </summary>
public static class OnlineChecker
{
    private static IUIManager _uiManager;
    private static IReachability _reachability;

    public static void init(IUIManager uiManager, IReachability reachability)
    {
        _uiManager = uiManager;
        _reachability = reachability;
    }

    public static void checkOnline(Action action, bool showNoConnectionWindow = true, Action onOffline = null)
    {
        if (app.Game.instance.isOnline)
        {
            action();
            return;
        }
        if (showNoConnectionWindow)
            _uiManager.showWindow(typeof(NoConnectionWindow), UIManager.TOP_LAYER).setData(_reachability.isOnline());
        if (onOffline != null)
            onOffline();
    }
}
