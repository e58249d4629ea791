/*
 * Runs a shop window for one item the user owns. setData finds that item and createItems builds
 * the offer list from the game item XML, then tells the view through OnChanged with "initWindow".
 * buyItem checks the user's balance, keeps the chosen node in _newItem and asks the server to buy
 * it. buySuccess takes the price off locally, sends analytics for technic items, raises the owned
 * count and closes the window with a Result. buySuccess reads whichever node buyItem stored last,
 * so the two share _newItem.
 */
using Engine;
using Net;
using System;
using System.Collections.Generic;
using System.Xml;
using utils;
using Zenject;
using Models;
using analytics;
using app;

namespace Kitchen
{
    public class BuyInShopModel : IBuyInShopModel
    {
        /// <summary>
        /// Zenject fills injected fields after the constructor runs, so neither injected field can
        /// be used inside the constructor.
        /// </summary>
        [Inject]
        private readonly IServerFacade _serverFacade;

        [Inject]
        ILog _log;

        private readonly IUIManager _uiManager;

        public BuyInShopModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        /// <summary>
        /// The owned item passed to setData; its type and XML id filter the offer list.
        /// </summary>
        private MItem _shopItem;
        /// <summary>
        /// Filtered XML item nodes shown by the view; rebuilt on each setData.
        /// </summary>
        private List<XmlNode> _items;
        /// <summary>
        /// Node of the purchase waiting for the server; buySuccess reads its id and price.
        /// </summary>
        private XmlNode _newItem;

        #region IWindowModel

        public string error { get; private set; }

        public Action<string, object, object> OnChanged { get; set; }

        public List<XmlNode> items
        {
            get { return _items; }
        }

        public void init()
        {
        }

        #endregion IWindowModel

        public void setData(int itemId)
        {
            _shopItem = Game.instance.user.items.find(itemId);
            createItems();
        }

        private void createItems()
        {
            _items = new List<XmlNode>();
            foreach (XmlNode xmlItem in Game.instance.gameXML["items"])
            {
                MItem model = Game.instance.user.items.find(xmlItem.attrAsInt("id"));
                // Keeps only items of the reference item's type whose code is at least the
                // reference item's XML id.
                if (model.type == _shopItem.type && model.code >= _shopItem.xml.attrAsInt("id"))
                {
                    // && binds tighter than ||, so an item passes when it is not id 20001 and has
                    // count 0 or less, or whenever its id differs from its model's type.
                    if (xmlItem.attrAsInt("id") != 20001 && model.count <= 0 || xmlItem.attrAsInt("id") != model.type)
                    {
                        // When exactly one item is already listed and this model is
                        // "PREMIUM_PLUS", the list is restarted, so this item replaces the first
                        // one.
                        if (_items.Count == 1 && model.progress == "PREMIUM_PLUS")
                        {
                            _items = new List<XmlNode>();
                        }
                        _items.Add(xmlItem);
                        // Scanning stops right after adding an item whose code equals its type and
                        // whose count is below 1.
                        if (model.code == model.type && model.count < 1)
                        {
                            break;
                        }
                    }
                }
            }
            // Sends the "initWindow" change with null as the old value and the shop item's type as
            // the new one.
            WindowModelHelper.safeCall(OnChanged, "initWindow", null, _shopItem.type);
        }

        public void destroy()
        {
        }

        public void close(MItem boughtItem = null)
        {
            // With no item the window closes as CANCEL; otherwise as BUY carrying the item.
            Result result = boughtItem == null ? new Result(Result.CANCEL) : new Result(Result.BUY, boughtItem);
            _uiManager.closeWindow(this, result);
        }

        public void bankMoney()
        {
            OnlineChecker.checkOnline(() =>
            {
                BankModel.show(false, _uiManager, -1, _serverFacade);
            });
        }


        public void bankGold()
        {
            OnlineChecker.checkOnline(() =>
            {
                BankModel.show(true, _uiManager, -1, _serverFacade);
            });
        }

        public void buyItem(XmlNode itemModel)
        {
            // A positive "gold" attribute marks a gold-priced item; anything else is charged in
            // money. Example: gold=5 and user gold 3 shows the gold alert and sends no request.
            bool isGold = itemModel.attrAsInt("gold") > 0;
            if (isGold && Game.instance.user.gold < itemModel.attrAsInt("gold"))
            {
                Game.instance.showNoValuteAlert(true);
                return;
            }
            if (isGold == false && Game.instance.user.money < itemModel.attrAsInt("money"))
            {
                Game.instance.showNoValuteAlert(false);
                return;
            }
            _newItem = itemModel;
            // The purchase goes to the server by the item's id string, and buySuccess runs as the
            // success callback.
            _serverFacade.itemsBuy(buySuccess, null, itemModel.attrAsString("id"), false);
        }

        private void buySuccess(object o)
        {
            var buyItem = Game.instance.user.items.find(_newItem.attrAsInt("id"));
            // Takes off locally the same price that buyItem checked, in the same currency.
            if (_newItem.attrAsInt("gold") > 0)
            {
                Game.instance.user.gold -= _newItem.attrAsInt("gold");
                if (buyItem.isTechnic == true)
                {
                    // Reports the purchase with a localized product id keyed by the item id,
                    // category "technic", quantity 1 and the price paid.
                    DevToDevController.instance.inAppPurchase(
                        Game.instance.getText("ITEMS_PROD_ID_" + _newItem.attrAsInt("id")),
                        "technic",
                        1,
                        new Dictionary<string, int> { { "gold", _newItem.attrAsInt("gold") } }
                    );
                }
            }
            else
            {
                Game.instance.user.money -= _newItem.attrAsInt("money");
                if (buyItem.isTechnic == true)
                {
                    DevToDevController.instance.inAppPurchase(
                        Game.instance.getText("ITEMS_PROD_ID_" + _newItem.attrAsInt("id")),
                        "technic",
                        1,
                        new Dictionary<string, int> { { "money", _newItem.attrAsInt("money") } }
                    );
                }
            }
            // Only a found item has its count raised; a missing one is logged with its id.
            if (buyItem != null)
            {
                buyItem.count++;
            } else
            {
                _log.logErrorFormat("BuyInShopModel :: buySuccess _newItemId = {0}", _newItem.attrAsInt("id"));
            }
            // A null item here makes close report CANCEL even after a successful purchase.
            close(buyItem);
        }

        /// <summary>
        /// Outcome handed to the UI manager on close: a type constant plus the bought item for BUY.
        /// </summary>
        public class Result
        {
            public const string CANCEL = "RESULT_CANCEL";
            public const string BUY = "RESULT_BUY";
            public readonly string type;
            public readonly MItem item;

            public Result(string type, MItem item = null)
            {
                this.type = type;
                this.item = item;
            }
        }
    }
}
