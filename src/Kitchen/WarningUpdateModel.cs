/*
 * Holds the countdown length in seconds that the view reads on start. close, next and timeOver all
 * close the window through the UI manager in the same way and pass no result, so the window's
 * result never shows which of them ended it.
 */
using System;
using Engine;
using Engine.Localization;
using UnityEngine;
using Zenject;

namespace Kitchen
{
	public class WarningUpdateModel : IWarningUpdateModel
	{
		public class Result
		{
			public const string CANCEL = "RESULT_CANCEL";
			public const string PLAY = "RESULT_PLAY";

			public readonly string type;

			public Result(string type)
			{
				this.type = type;
			}
		}

		private readonly IUIManager _uiManager;
		private long _seconds;

		public bool isShowComplete = false;

		public Action<string, object, object> OnChanged { get; set; }

		public WarningUpdateModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}

		public long seconds
		{
			get { return _seconds; }
			set { _seconds = value; }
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

		public void next()
		{
			_uiManager.closeWindow(this);
		}

		public void timeOver()
		{
			_uiManager.closeWindow(this);
		}
	}
}
