/*
 * Window model whose only action asks the UI manager to close its window; init and destroy do
 * nothing.
 */
using System;
using Engine;

namespace Kitchen
{
	public class FirstFBConnectModel : IFirstFBConnectModel, IWindowModel, IObservable
	{
		private readonly IUIManager _uiManager;

		public FirstFBConnectModel(IUIManager uiManager)
		{
			this._uiManager = uiManager;
		}

		public Action<string, object, object> OnChanged { get; set; }

		public void close()
		{
			this._uiManager.closeWindow(this, null);
		}

		public void init()
		{
		}

		public void destroy()
		{
		}
	}
}
