/*
 * Fills a shop row from an xml item node and passes that node to OnClick when Buy is pressed.
 */
using System;
using Engine.Bindings;
using UnityEngine.UI;
using Zenject;
using System.Xml;
using UnityEngine;
using app;

namespace Kitchen
{
	class ShopItemView : MonoBehaviour
	{
		[Inject]
		readonly ILibrary _library;

		public Image _grayBackImage;
		public Image _itemImage;
		public Image _goldButtonImage;
		public Image _moneyButtonImage;
		public Image _lockImage;
		public Image _arrowImage;

		public Text _itemName;
		public Text _speed;
		public Text _level;
		public Text _itemPrice;

		public Button _buyItem;
		XmlNode _model;

		public Action<XmlNode> OnClick;

		public void setData(XmlNode model)
		{
			_model = model;

            // True when the item's level is at most the user's level. Item level 7 at user level 5
            // gives false, which shows the gray back and lock and hides Buy.
            bool levelLock = utils.XmlDataAdapter.attrAsInt(model, "level", false) <= Game.instance.user.level;
			bool speedNeeded = utils.XmlDataAdapter.attrAsString(model, "properties") != string.Empty;
			// A positive gold price wins; otherwise the money attribute is shown with the money
			// button image.
			bool priceInGold = utils.XmlDataAdapter.attrAsInt(model, "gold", false) > 0;

			_grayBackImage.gameObject.SetActive(!levelLock);
			_lockImage.gameObject.SetActive(!levelLock);
			_arrowImage.gameObject.SetActive(speedNeeded);
			_buyItem.gameObject.SetActive(levelLock);
			_itemName.text = Game.instance.getText( utils.XmlDataAdapter.attrAsString(model, "progress"));
			// Speed text is shown only when the properties attribute is not empty.
			_speed.text = speedNeeded ? Game.instance.getText( utils.XmlDataAdapter.attrAsString(model, "properties")) : string.Empty;
			_level.text = Game.instance.getText("LEVEL_N") + " " + utils.XmlDataAdapter.attrAsString(model, "level");
            _itemPrice.text = priceInGold ? utils.XmlDataAdapter.attrAsString(model, "gold") : utils.XmlDataAdapter.attrAsString(model, "money");
			_goldButtonImage.gameObject.SetActive(priceInGold);
			_moneyButtonImage.gameObject.SetActive(!priceInGold);
			_itemImage.sprite = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(utils.XmlDataAdapter.attrAsString(model, "pic")));
		}

		public void BuyItemPressed()
		{
			if(OnClick != null)
				OnClick(_model);
		}

	}
}
