/*
 * Holds the map id for the tasks window and closes that window through the UI manager. init
 * subscribes a handler so that any raised OnChanged closes the window and passes the event's third
 * argument along; destroy removes that handler, so the two calls go in pairs.
 */
using Engine;
using Engine.Localization;
using kitchenLib.uiLib;
using Models;
using Net;
using Social;
using UnityEngine;

namespace Kitchen
{
	public class WinTasksModel : IWinTasksModel
	{
		private readonly IUIManager _uiManager;
		private readonly ILog _log;

		public WinTasksModel(IUIManager uiManager, ILog log)
		{
			_uiManager = uiManager;
			_log = log;
		}

		public int mapId { get; private set ; }

        public System.Action<string,object,object> OnChanged { get; set; }

        public void init()
        {
            OnChanged += openWithNewMapId;
        }

        private void openWithNewMapId(string arg1, object arg2, object arg3)
        {
            _uiManager.closeWindow(this, arg3);
        }

        public void close()
        {
			_uiManager.closeWindow(this, null);
		}

		public void setTasksData(int mapId)
		{
			this.mapId = mapId;
		}

        public void destroy()
        {
            OnChanged -= openWithNewMapId;
        }
    }
}
