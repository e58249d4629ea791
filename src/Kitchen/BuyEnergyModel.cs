/*
 * Holds the data and actions of the buy-energy window. init reads the user's hard energy sets,
 * works out the missing energy and its in-game price from item 30999, and collects the ids of sets
 * typed setmax or infinity. Energy is bought with in-game money through the server or with real
 * money through the purchase manager. After a purchase, login or friend request the window closes
 * without offers, while a plain close may open an offer window. Changes are announced through
 * OnChanged.
 */
using System;
using Engine;
using Engine.Localization;
using LitJson;
using analytics;
using Zenject;
using Xmls;
using Models;
using utils;
using app;
using Kitchen;


namespace Kitchen
{
    public class BuyEnergyModel : IBuyEnergyModel
    {
        private readonly IUIManager _uiManager;
        [Inject]
        private readonly Purchases.IPurchasesManager _purchaseManager;
        [Inject]
        private readonly PaymentsXmlWrapper _paymentsXml;
        [Inject]
        private readonly Net.IServerFacade _serverFacade;
        [Inject]
        private ILog _log;
        [Inject]
        private Social.ISocialManager _social;

        private int _needEnergy;
        private double _priceEnergy;
        private System.Xml.XmlNode energyXML;

        private string _offerId;
        private string _offerPrice;
        private string _offerPriceText;

        private System.Collections.Generic.List<string> _idSet = new System.Collections.Generic.List<string>();
        LitJson.JsonData _energySetAll;
        private string _energySetId;
        #region IBuyEnergyModel implementation

        public string error { get; private set; }
        public System.Action<string, object, object> OnChanged { get; set; }

        public BuyEnergyModel(IUIManager uiManager, ILocalization localization)
        {
            _uiManager = uiManager;
        }

        public void init()
        {
            _energySetAll = app.Game.instance.user.energySets["hard"];

            // Missing energy is max minus current, so it is 0 at full energy.
            _needEnergy = app.Game.instance.user.maxEnergy - app.Game.instance.user.energy;
            energyXML = app.Game.instance.gameXML.getItem(int.Parse("30999"));

            int counParam = energyXML.attrAsInt("count");

            // A price is set only when more than the item's count is missing and no unlimited
            // energy is running. Otherwise _priceEnergy keeps its earlier value, which is 0 on a
            // new model. Example: 20 missing at money 1.5 gives Math.Round(30) = 30. Math.Round
            // rounds halves to even, so 5 missing at 0.5 gives 2.
            if (_needEnergy > counParam
                && app.Game.instance.user.unlimitedEnergyTime <= 0)
            {
                _priceEnergy = Math.Round(_needEnergy * energyXML.attrAsFloat("money"));
            }

            foreach (string key in _energySetAll.Keys)
            {
                // Keys typed setmax or infinity are exposed through idSet in the order the JSON
                // object lists them.
                if (_energySetAll[key]["type"].ToString() == "setmax" || _energySetAll[key]["type"].ToString() == "infinity")
                {
                    _idSet.Add(key);
                }
            }
        }

        /// <summary>
        /// Exposed as a string. The view parses it back with int.Parse to enable or gray out its
        /// buttons.
        /// </summary>
        public string needEnergy
        {
            get { return _needEnergy.ToString(); }
        }

        public string priceEnergy
        {
            get { return _priceEnergy.ToString(); }
        }

        public System.Collections.Generic.List<string> idSet
        {
            get { return _idSet; }
        }

        public void destroy()
        {
        }

        private bool _closeWin;
        public bool closeWin
        {
            get { return _closeWin; }
            set { _closeWin = value; }
        }

        /// <summary>
        /// Set before closing after a purchase, login or friend request, so that close skips the
        /// offer windows.
        /// </summary>
        private bool closeWithoutOffers;

        public void close(bool isCanceled)
        {
            _uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");
            // The level checks (above 16, and at most 13) cannot both hold, so at most one offer
            // window opens. The start-level offer window is filled with offer 1004 from the
            // payments XML.
            if (!closeWithoutOffers)
            {
                if (JsonDataAdapter.hasOwnProperty(app.Game.instance.user.secondOffer, "i") && app.Game.instance.user.level > 16)
                {
                    _uiManager.showWindow(typeof(TSecondOffer));
                }

                if (app.Game.instance.user.startLvlOffer != null && JsonDataAdapter.hasOwnProperty(app.Game.instance.user.startLvlOffer, "i") && app.Game.instance.user.level <= 13 &&
                !StartLevelsOfferModel.unavailableAfterBuying)
                {
                    System.Xml.XmlNode offerItem = _paymentsXml.getOfferById("1004");
                    var offerWindow = _uiManager.showWindow(typeof(TOfferForStartLvl)) as TOfferForStartLvl;
                    offerWindow.setData(offerItem);
                }
            }
        }

        public bool notEnoughMoney { get; set; }

        public void onBuyEnergy()
        {
            // An unaffordable price shows the currency alert and makes no server call. The buy
            // passes a null fault handler, so only success is handled here.
            if (_priceEnergy > app.Game.instance.user.money)
            {
                app.Game.instance.showNoValuteAlert();
            }
            else
            {
                _serverFacade.itemsBuy(buyEnergySuccess, null, "30999");
            }
        }

        public void buyEnergySuccess(System.Object o)
        {
            // The price is truncated to int before it is taken from the user's money and reported
            // to analytics.
            app.Game.instance.user.money -= (int)_priceEnergy;
            app.Game.instance.user.energy = app.Game.instance.user.maxEnergy;
            DevToDevController.instance.inAppPurchase("energy", "energy", _needEnergy, new System.Collections.Generic.Dictionary<string, int>(){ { "energy", (int)_priceEnergy } });
            closeWithoutOffers = true;
            // Energy is now at max, so this recomputes to 0. The onEnergyBuy notice then lets the
            // view gray out the buy and ask buttons.
            _needEnergy = app.Game.instance.user.maxEnergy - app.Game.instance.user.energy;
            WindowModelHelper.safeCall(OnChanged, "onEnergyBuy");
            if (_closeWin)
            {
                close(false);
            }
        }

        public void onAskFriends()
        {
            // The buy window closes first. Then the friend list opens for energy requests if the
            // user has app friends, otherwise the invite window opens.
            closeWithoutOffers = true;
            close(false);
            if (app.Game.instance.user.appFriends != null && app.Game.instance.user.appFriends.Count > 0)
            {
                var tWindow = _uiManager.showWindow(typeof(TAllFriendsListWindow)) as TAllFriendsListWindow;
                tWindow.setData("energy", string.Empty);
            }
            else
            {
                _uiManager.showWindow(typeof(FbInviteFriendsWindow));
            }
        }

        public void fbLogin()
        {
            // The window closes only when login succeeds. A failed login leaves it open.
            _social.login(isLoggedIn);
        }

        private void isLoggedIn(bool success)
        {
            if (success)
            {
                closeWithoutOffers = true;
                close(false);
            }
        }

        public void buyUnlimitedPack(string purchseId)
        {
            // The window closes right after Buy is called, without waiting for the purchase
            // result.
            _purchaseManager.Buy(purchseId);
            closeWithoutOffers = true;
            close(false);
        }

        public void onBuyReal(string purchseId)
        {
            _purchaseManager.Buy(purchseId);
            closeWithoutOffers = true;
            close(false);
        }

        public void buyRealSuccess(object o)
        {
            // Adds the count of hard energy set 13, read in init.
            app.Game.instance.user.energy += int.Parse(_energySetAll["13"]["count"].ToString());
            closeWithoutOffers = true;
            close(false);
        }

        #endregion
    }
}
