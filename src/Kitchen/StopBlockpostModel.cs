/*
 * Window model for the blocked-post popup: it holds the post data and turns presenter actions into
 * window changes through the UI manager. ShowWinTasks and OpenPost both close this window with the
 * ok result before opening the next window. ShowWinTasks also passes the current map id to the
 * tasks model.
 */
using System;
using buy;
using Engine;
using mapLib;

namespace Kitchen
{
    public class StopBlockpostModel:IStopBlockpostModel
    {
        public string error { get; private set; }
        public Action<string, object, object> OnChanged { get; set; }
        private readonly IUIManager _uiManager;
        private readonly TMapNavigator _mapNavigator;

        public StopBlockpostModel(IUIManager uiManager, TMapNavigator mapNavigator)
        {
            _uiManager = uiManager;
            _mapNavigator = mapNavigator;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }


        public Post PostData { get; set; }


        /// <summary>
        /// isCanceled chooses the result string passed to closeWindow, either cancel or ok.
        /// </summary>
        public void close(bool isCanceled)
        {
            _uiManager.closeWindow(this, (isCanceled ? "cancel" : "ok"));
        }

        public void ShowWinTasks()
        {
            close(false);
            WinTasksModel model = (WinTasksModel) _uiManager.showWindow(typeof(WinTasksPopupWindow)).model;
            model.setTasksData(_mapNavigator.currentMapId);
        }

        public void OpenPost()
        {
            close(false);
            _uiManager.showWindow(typeof(TOpenBlockpostWindow));
        }
    }
}
