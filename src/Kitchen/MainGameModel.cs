using System;
using Engine;
using kitchenLib;

namespace Kitchen
{
	/// <summary>
	/// Model of the kitchen window. The start data set by the game starts the kitchen; the
	/// kitchen's result closes the window, and the window's close result is what the game waits
	/// for.
	/// </summary>
	public class MainGameModel : IMainGameModel
	{
		public const string field_startData = "startData";

		private readonly IUIManager _uiManager;
		private StartKitchenData _startData;

		public Action<string, object, object> OnChanged { get; set; }

		public MainGameModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}

		public StartKitchenData startData
		{
			get { return _startData; }
			set
			{
				var oldValue = _startData;
				_startData = value;
				WindowModelHelper.safeCall(OnChanged, field_startData, oldValue, _startData);
			}
		}

		public virtual void init()
		{
		}

		public virtual void destroy()
		{
		}

		public void pause()
		{
			Window window = _uiManager.showWindow(typeof(PauseWindow));
			((IPauseModel) window.model).setData(this);
		}

		/// <summary>
		/// Going to the background pauses the kitchen unless the pause window is already open.
		/// </summary>
		public void setApplicationPause(bool pause)
		{
			if (pause && TKitchen.instance != null && _uiManager.findWindow(typeof(PauseWindow)) == null)
				this.pause();
		}

		public void kitchenFinished(KitchenResult kitchenResult)
		{
			_uiManager.closeWindow(this, kitchenResult);
		}
	}
}
