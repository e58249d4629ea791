/*
 * Model for the connection-error window. setData records whether the device is online, which picks
 * the description key, and close asks the UI manager to close the window.
 */
using System;
using Engine;

namespace Kitchen
{
	public class NoConnectionModel : INoConnectionModel
	{
		private readonly IUIManager _uiManager;
		private bool _isOnline;

		public NoConnectionModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}

		public Action<string, object, object> OnChanged { get; set; }

		public void setData(bool isOnline)
		{
			_isOnline = isOnline;
		}

		public string descriptionStringId
		{
			// Online yields the server-unreachable text; offline yields the no-connection text.
			get { return _isOnline ? "SERVER_UNREACHABLE_DESCR" : "NO_CONNECTION_DESCR"; }
		}

		public void init()
		{
		}

		public void destroy()
		{
		}

		public void close()
		{
			_uiManager.closeWindow(this);
		}
	}
}
