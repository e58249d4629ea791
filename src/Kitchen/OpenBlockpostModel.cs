using System;
using Engine;

namespace Kitchen
{
	/// <summary>
	/// Model for the window that follows the opening of a blockpost; closing refreshes the map so
	/// the path past the post shows open.
	/// </summary>
	public class OpenBlockpostModel : IOpenBlockpostModel
	{
		public Action<string, object, object> OnChanged { get; set; }
		private readonly IUIManager _uiManager;

		public OpenBlockpostModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}

		public void init()
		{
		}

		public void destroy()
		{
		}

		/// <summary>
		/// The window result is "cancel" or "ok", depending on the flag.
		/// </summary>
		public void close(bool isCanceled)
		{
			_uiManager.closeWindow(this, (isCanceled ? "cancel" : "ok"));
			app.Game.instance.updateMapsLocations(true);
		}
	}
}
