using System;
using app;
using Engine;

namespace Kitchen
{
	/// <summary>
	/// Model of the main menu: the shop and the start screen are left through the game and the UI
	/// manager.
	/// </summary>
	public class MainMenuModel : IMainMenuModel
	{
		private readonly IUIManager _uiManager;

		public Action<string, object, object> OnChanged { get; set; }

		public MainMenuModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}

		public void init()
		{
		}

		public void destroy()
		{
		}

		public void openShop()
		{
			Game.instance.startShop();
		}

		public void ShowStartScreen()
		{
			_uiManager.showWindow(typeof(TStartScreenWindow));
		}
	}
}
