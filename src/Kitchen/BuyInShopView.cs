/*
 * Fills the shop-purchase window from a list of item XML nodes. initWindow picks the one-item or
 * two-item layout by list size and sets localized header and texts. createItemForWindow then fills
 * each slot with icon, price, lock or owned state, checking the user's inventory and level. Buy
 * clicks and the close and bank buttons go through the presenter that init stores.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using app;
using Engine;
using Engine.Bindings;
using Engine.Localization;
using kitchenLib.uiLib;
using Models;
using utils;
using Zenject;


namespace Kitchen
{
	
	
	[Serializable]
	class BuyInShopItemStruct
	{
		public Text ItemButtonCost;
		public Text ItemInfo;
		public Text ItemName;
		public Text ItemDescription;
		public Text ItemLockedText;
		public Image ItemImage;
		public GameObject Checked;
		public GameObject Progress;
		public Button BuyButton;
	}
	
	
	
	internal class BuyInShopView : MonoBehaviour, IWindowView, ISourceProvider
	{
		
		
		[Inject]
		private readonly ILocalization _localization;

		[Inject]
		private readonly IMUser _user;

		[Inject]
		private ILibrary _library;
		
		
		[SerializeField]
		private Text _headerText;
		
		
		[SerializeField]
		private List<BuyInShopItemStruct> _buyItems;
		
		
		[SerializeField]
		private GameObject _oneItemWindow;
		
		[SerializeField]
		private GameObject _twoItemWindow;
		
		[SerializeField]
		private Image _moneyImage;
		
		[SerializeField]
		private Image _goldImage;

		private BuyInShopPresenter _presenter;


		private List<XmlNode> _shopItems;


		public void initWindow(int type, List<XmlNode> items)
		{
			_shopItems = items;
			
			// The header key is built from the type number; for example, type 12 reads
			// "ITEMS_PROD_ID_12".
			_headerText.text = _localization["ITEMS_PROD_ID_" + type];
			
			// With two or more items only the first two are shown, in slots 1 and 2. Slot 0
			// belongs to the one-item layout, so _buyItems needs at least three entries. In the
			// one-item branch the list must hold at least one node.
			if (_shopItems.Count >= 2)
			{
				setWindowType(false);

				_buyItems[1].ItemDescription.text = _localization["SHOP_SPEED"];
				_buyItems[2].ItemDescription.text = _localization["SHOP_SPEED"];

				_buyItems[1].ItemInfo.text = _localization["SHOP_FASTER"];
				_buyItems[2].ItemInfo.text = _localization["SHOP_FASTEST"];

				_buyItems[1].ItemName.text = _localization["ITEMS_SHOP_LVL2"];
				_buyItems[2].ItemName.text = _localization["ITEMS_SHOP_PREMIUM"];
				
				createItemForWindow(_shopItems[0], _buyItems[1]);
				createItemForWindow(_shopItems[1], _buyItems[2]);
			}
			else
			{
				setWindowType(true);
				// A gold attribute on the item selects the gold icon; otherwise the money icon is
				// shown.
				var isButtonCurrencyIsHard = XmlDataAdapter.hasOwnProperty(_shopItems[0], "gold");
				_goldImage.gameObject.SetActive(isButtonCurrencyIsHard);
				_moneyImage.gameObject.SetActive(!isButtonCurrencyIsHard);
				_buyItems[0].ItemInfo.text = _localization["ITEMS_ABOUT_ID_" + XmlDataAdapter.attrAsString(_shopItems[0], "id")];
				// The item's "progress" attribute value is itself used as the localization key for
				// the name.
				_buyItems[0].ItemName.text = _localization[XmlDataAdapter.attrAsString(_shopItems[0], "progress")];
				createItemForWindow(_shopItems[0], _buyItems[0]);
			}
		}


		/// <summary>
		/// Three outcomes. If the item is not owned and its level is reached, the buy button is
		/// wired and the price shown. If it is not owned and the level is too high, the button is
		/// hidden and the required level is shown; for example, level 5 against user level 3 gives
		/// the "SHOP_AVAILABLE" text plus " 5". If it is owned, the button and description are
		/// hidden and the slot is marked bought or max.
		/// </summary>
		private void createItemForWindow(XmlNode item, BuyInShopItemStruct itemStruct)
		{
			itemStruct.ItemImage.sprite = ItemIcon.getIcon(_library.createObject<Sprite>(XmlDataAdapter.attrAsString(item, "pic")));
			
			if (!iHaveThisItem(XmlDataAdapter.attrAsInt(item, "id")))
			{
				itemStruct.Checked.SetActive(false);
				
				if (XmlDataAdapter.attrAsInt(item, "level") <= Game.instance.user.level)
				{
					// The lambda captures this slot's item node, so a click buys the item shown in
					// this slot.
					itemStruct.BuyButton.onClick.AddListener(() =>
					{
						_presenter.buyItem(item);
					});

					// The price text is the gold attribute when present, otherwise the money
					// attribute.
					itemStruct.ItemButtonCost.text = XmlDataAdapter.attrAsString(item, XmlDataAdapter.hasOwnProperty(item, "gold") ? "gold" : "money");
					itemStruct.ItemLockedText.gameObject.SetActive(false);
					itemStruct.ItemInfo.gameObject.SetActive(true);
				}
				else
				{
					itemStruct.BuyButton.gameObject.SetActive(false);
					itemStruct.ItemInfo.gameObject.SetActive(false);
					itemStruct.ItemLockedText.text = _localization["SHOP_AVAILABLE"] + " " + XmlDataAdapter.attrAsString(item, "level");
				}
			}
			else
			{
				itemStruct.BuyButton.gameObject.SetActive(false);
				itemStruct.ItemDescription.gameObject.SetActive(false);

				// Progress is optional per slot, so it is toggled only when assigned.
				if (itemStruct.Progress != null)
				{
					itemStruct.Progress.SetActive(false);
				}


				// In the one-item layout, an owned item whose id differs from its type attribute
				// shows the max-item text without the check mark. Every other owned case is
				// checked and labelled bought.
				if (iHaveThisItem(XmlDataAdapter.attrAsInt(item, "id")) && _shopItems.Count == 1 && XmlDataAdapter.attrAsString(item, "id") != XmlDataAdapter.attrAsString(item, "type"))
				{
					itemStruct.ItemInfo.text = _localization["DISC_MAX_ITEM"];
					itemStruct.Checked.SetActive(false);
				}
				else
				{
					itemStruct.Checked.SetActive(true);
					itemStruct.ItemInfo.text = _localization["SHOP_BOUGHT"];
				}
			}
		}


		/// <summary>
		/// True when the user's inventory entry for this id has a positive count.
		/// </summary>
		private bool iHaveThisItem(int value)
		{
			return Game.instance.user.items.find(value).count > 0;
		}


		/// <summary>
		/// Exactly one of the two layouts is active after this call.
		/// </summary>
		private void setWindowType(bool single)
		{
			_oneItemWindow.SetActive(single);
			_twoItemWindow.SetActive(!single);
		}

		public GameObject getGameObject()
		{
			return this.gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (BuyInShopPresenter) presenter;
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}

		public void bankGoldPressed()
		{
			_presenter.bankGoldPressed();
		}

		public void bankMoneyPressed()
		{
			_presenter.bankMoneyPressed();
		}
		
		
		/// <summary>
		/// Only the name "user" resolves, to the injected user; any other name gets null.
		/// </summary>
		public object getSource(string name)
		{
			if (name == "user")
			{
				return _user;
			}

			return null;
		}
	}
}
