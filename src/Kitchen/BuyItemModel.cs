/*
 * Holds the item shown in a purchase window and turns the player's choice into a window result for
 * the UI manager. setData stores the item and the level and premium flags, then notifies OnChanged
 * listeners. buy and buyPremium check the item's prices against the player's balance. When both
 * prices are covered they close the window with BUY or BUY_PREMIUM; otherwise they send
 * NOT_ENOUGH_MONEY without calling closeWindow. ask and close always close the window, with ASK or
 * CANCEL.
 */
using Engine;
using System;
using Models;
using UnityEngine;
using app;
using Zenject;
using itemsLib;
using kitchenLib;

namespace Kitchen
{
    public class BuyItemModel : IBuyItemModel
    {
        /// <summary>
        /// Upper bound used by the view: technic items whose level is from 2 up to this value hide
        /// the close button.
        /// </summary>
        public const int MAX_FREE_GIFT_LEVEL = 9;

        private readonly IUIManager _uiManager;
        private readonly ILog _log;
        private readonly IMUser _user;

        public System.Action<string, object, object> OnChanged { get; set; }

        public ItemData itemData;
        private bool _useItem;
        public bool useItem { get { return _useItem; } }

        private bool _premiumItem;
        public bool premiumItem { get { return _premiumItem; } }

        private bool _buyingInLevel;
        public bool buyingInLevel { get { return _buyingInLevel; } }

        public BuyItemModel(IUIManager uiManager, ILog log, IMUser user)
        {
            _uiManager = uiManager;
            _log = log;
            _user = user;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        /// <summary>
        /// The defaults describe a plain, non-premium purchase made outside a level. OnChanged
        /// fires with an empty field name and null arguments.
        /// </summary>
        public void setData(ItemData itemData, bool buyInLevel = false, bool premium = false)
        {
            this.itemData = itemData;
            _buyingInLevel = buyInLevel;
            _premiumItem = premium;

            WindowModelHelper.safeCall(OnChanged, string.Empty, null, null);
        }

        public void buyPremium()
        {
            if (enoughCurrency())
            {
                _uiManager.closeWindow(this, new Result(Result.BUY_PREMIUM));
            }
            else
            {
                _uiManager.sendWindowResult(this, new Result(Result.NOT_ENOUGH_MONEY));
            }
        }

        public void buy()
        {
            if (enoughCurrency())
            {
                _uiManager.closeWindow(this, new Result(Result.BUY));
            }   
            else
            {
                _uiManager.sendWindowResult(this, new Result(Result.NOT_ENOUGH_MONEY));
            }
        }

        public void ask()
        {
            _uiManager.closeWindow(this, new Result(Result.ASK));
        }

        public void close()
        {
            _uiManager.closeWindow(this, new Result(Result.CANCEL));
        }

        /// <summary>
        /// A price of 0 means that currency is not needed, so only positive prices are compared
        /// with the game singleton's user balance. Example: money 50, gold 0 and a player holding
        /// 40 money give notEnoughMoney true and a false result. With no item set it returns false,
        /// so both buy paths report NOT_ENOUGH_MONEY.
        /// </summary>
        private bool enoughCurrency()
        {
            if (itemData != null)
            { 
                var notEnoughMoney = itemData.money > 0 && app.Game.instance.user.money < itemData.money;
                var notEnoughGold = itemData.gold > 0 && app.Game.instance.user.gold < itemData.gold;

                return !notEnoughMoney && !notEnoughGold;
            }

            return false;
        }

        /// <summary>
        /// Payload given to the UI manager when the window closes or reports. type is one of the
        /// constants below, and item stays null for every result built in this class.
        /// </summary>
        public class Result
        {
            public const string CANCEL = "RESULT_CANCEL";
            public const string BUY_PREMIUM = "BUY_PREMIUM";
            public const string BUY = "BUY";
            public const string ASK = "ASK";
            public const string NOT_ENOUGH_MONEY = "NOT_ENOUGH_MONEY";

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
