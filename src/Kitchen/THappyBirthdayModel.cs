/*
 * Model for the birthday window, holding no data. close shuts the window through the UI manager
 * with "cancel" or "ok" according to the flag, and init and destroy do nothing.
 */
using UnityEngine;
using Engine;
using System;

namespace Kitchen
{
	public class THappyBirthdayModel : ITHappyBirthdayModel
	{
		private readonly IUIManager _uiManager;

		public System.Action<string, object, object> OnChanged { get;set; }

		public THappyBirthdayModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}

    public void close(bool isCanceled) {
      _uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");
    }

    public void destroy() 
		{
		}

		public void init() 
		{
		}
  }
}
