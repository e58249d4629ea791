/*
 * Holds the episode id and level id set by setData. init subscribes reloadWindow to the model's
 * own OnChanged, so any change notification closes the window with the episode id as its result.
 * destroy removes that handler, and close shuts the window with no result.
 */
using System;
using Engine;

namespace Kitchen
{
	public class UnlockEpisodeModel : IUnlockEpisodeModel
	{
		public bool isShowComplete = false;

		private readonly IUIManager _uiManager;

		public const int COUNT_NEED_FRIEND = 3;

		public Action<string, object, object> OnChanged { get; set; }

		public UnlockEpisodeModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}

		private int _id;
		public int id
		{
			get { return _id; }
			set { _id = value; }
		}

		private int _idLevel;
		public int idLevel
		{
			get { return _idLevel; }
			set { _idLevel = value; }
		}

		public void init()
		{
			OnChanged += reloadWindow;
		}

		private void reloadWindow(string type, object arg2, object arg3)
		{
			_uiManager.closeWindow(this, _id);
		}

		public void destroy()
		{
			OnChanged -= reloadWindow;
		}

		public void close()
		{
			_uiManager.closeWindow(this);
		}

		public void setData(int id, int idLevel)
		{
			this.id = id;
			this.idLevel = idLevel;
		}
	}
}
