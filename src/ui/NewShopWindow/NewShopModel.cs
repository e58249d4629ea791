using Engine;
using Kitchen;
using Models;
using shop;
using Xmls;

namespace ui.NewShopWindow
{
	/// <summary>
	/// Model of the shop window the kitchen opens when a needed device is missing: the kitchen
	/// window's model, started as the shop of the current level's kitchen. Closing frees the shop.
	/// </summary>
	public class NewShopModel : MainGameModel
	{
		private readonly GameXmlWrapper _gameXml;
		private readonly IMUser _user;

		public NewShopModel(IUIManager uiManager, GameXmlWrapper gameXml, IMUser user) : base(uiManager)
		{
			_gameXml = gameXml;
			_user = user;
		}

		public override void init()
		{
			startData = new StartKitchenData
			{
				isShop = true,
				mapId = ShopHelper.checkNeedKitchen(_gameXml, _user.currentLevelId)
			};
		}

		public override void destroy()
		{
			if (TNewShop.instance != null)
				TNewShop.instance.free();
		}
	}
}
