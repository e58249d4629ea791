using System;
using Engine;
using Engine.Net;
using Kitchen;

/// <summary>
/// Runs an action that needs the game server only while the game is online; otherwise it shows
/// the no-connection window, which tells an unreachable server (device online) from no network.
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

    public static void checkOnline(Action action)
    {
        if (app.Game.instance.isOnline)
        {
            action();
            return;
        }
        _uiManager.showWindow(typeof(NoConnectionWindow), UIManager.TOP_LAYER).setData(_reachability.isOnline());
    }
}
