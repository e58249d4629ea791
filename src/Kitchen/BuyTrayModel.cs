/*
 * Buys a tray item for hard currency. buy compares the item's money attribute with the player's
 * balance. If the balance is short, it closes the window and shows the no-currency alert.
 * Otherwise it sends a server purchase whose callback raises the local item count, lowers the
 * balance, reports technic purchases to analytics, plays a sound and closes the window with the
 * item as the result.
 */
using Engine;
using Models;
using utils;
using Net;
using app;
using System;
using itemsLib;
using analytics;
using System.Collections.Generic;
using sound;
namespace Kitchen
{
    public class BuyTrayModel : IBuyTrayModel
    {
        private readonly IUIManager _uiManager;
        private readonly IMUser _user;
        private readonly IGame _game;
        private readonly IServerFacade _serverFacade;
        private readonly TSounds _tSounds;

        public TItem item { get; private set; }

        public System.Action<string, object, object> OnChanged { get; set; }

        public BuyTrayModel(IUIManager uiManager, IMUser user, IGame game, IServerFacade serverFacade, TSounds tSounds)
        {
            _uiManager = uiManager;
            _user = user;
            _game = game;
            _serverFacade = serverFacade;
            _tSounds = tSounds;
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void setData(TItem item)
        {
            this.item = item;
        }

        public void close(object result = null)
        {
            _uiManager.closeWindow(this, result);
        }

        public void buy()
        {
            var price = XmlDataAdapter.attrAsInt(item.itemXML, "money", false);
            // Example: a price of 30 against a balance of 25 closes the window with a null result,
            // then shows the alert.
            if (_user.money < price)
            {
                close();
                _game.showNoValuteAlert(false);
            }
            else
            {
                // Count and balance are changed inside this callback, after the server request
                // returns, not before it is sent.
                _serverFacade.itemsBuy(_ =>
                {
                    var mitem = _user.items.find(item.itemId);
                    mitem.count++;

                    _user.money -= price;

                    // Only technic items are reported as purchases, with the money price as
                    // revenue and a product id taken from localized text.
                    if (mitem.isTechnic)
                    {
                        var revenue = new Dictionary<string, int>() 
                        {
                            {"money", price} 
                        };
                        DevToDevController.instance.inAppPurchase(Game.instance.getText("ITEMS_PROD_ID_" + item.itemId), "technic", 1, revenue);
                    }
                    _tSounds.PlaySound(SoundConstants.BUY, 0, false, 1f);
                    close(item);
                }
                , null, item.itemId.ToString(), false);
            }
        }
    }
}
