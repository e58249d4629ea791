/*
 * Shows one server-driven sale offer per shop location. setData resets the panel to its empty look
 * and, for a logged-in user, requests the sales; showSaleItem then fills in the icon, prices and
 * stock from the entry for that location. Sales are cached in the static shopSalesObject, so a
 * response without "ss" reuses the last cached data. onBuyButton checks money and calls
 * buySaleItem on the server. The reply reaches onCheckAvailable, which greys the panel, applies a
 * successful purchase locally through itemBuyComplete and updates the cache.
 */
namespace shop
{
    /// <summary>
    /// Здесь находится
    ///  окно случайной покупки
    /// </summary>

    using itemsLib;
    using LitJson;/*JSON*/
    using kitchenLib.uiLib;
    using Models;
    using Engine;
    using Net;
    using Server;
    using Social;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using utils;/*utils*/
    using Zenject;

    public class TSalePanel : MonoBehaviour, IObservable
    {
        [Inject]
        readonly ILog _log;
        [Inject]
        readonly app.ILibrary _library;
        [Inject]
        readonly IServerFacade _serverFacade;
        [Inject]
        readonly ISocialManager _socialManager;
        [Inject]
        readonly TSounds _tSounds;

        [SerializeField]
        private Button _buyBtn;
        [SerializeField]
        private Image _undefinedImage;
        [SerializeField]
        private Image _itemImage;
        [SerializeField]
        private Text _priceText;
        [SerializeField]
        private Text _oldPriceText;
        [SerializeField]
        private Text _counterText;
        [SerializeField]
        private Text _boughtText;
        [SerializeField]
        private GameObject _bought;
        [SerializeField]
        private GameObject _oldPrice;
        [SerializeField]
        private GameObject _counter;
        [SerializeField]
        private Material _defaultImageColor;
        [SerializeField]
        private Material _grayImageColor;

        private string _locationId;
        private JsonData _serverObject;
        private MItem _itemM;
        /// <summary>
        /// Static cache of the server's "ss" object, keyed by location id, shared by all panels and
        /// written back after each purchase reply.
        /// </summary>
        public static JsonData shopSalesObject = new JsonData();

        public Action<string, object, object> OnChanged { get; set; }

        public void setData(string locationId)
        {
            _locationId = locationId;
            // The panel resets to the placeholder before any request, so a logged-out user or a
            // failed request keeps the undefined image.
            showEmpty();
            if (_socialManager.isLoggedIn)
            {
                _serverFacade.getShopSale(showSaleItem, onServerError);
            }
        }

        private void showSaleItem(object serverObject = null)
        {
            JsonData sales = (JsonData)serverObject;
            if (JsonDataAdapter.hasOwnProperty(sales, "ss"))
            {
                JsonData ss = sales["ss"];
                shopSalesObject = ss;
            }
            // An unknown location gives an empty JsonData with no "i" key, so the panel stays
            // empty.
            _serverObject = (JsonDataAdapter.hasOwnProperty(shopSalesObject, _locationId)) ? shopSalesObject[_locationId] : new JsonData();
            if (_serverObject == null || !JsonDataAdapter.hasOwnProperty(_serverObject, "i"))
            {
                return;
            }
            // Passing true hides the placeholder and shows the item image, prices, counter and buy
            // button.
            showEmpty(true);
            // The "i" field is an item code, looked up in the user's items to reach the xml that
            // names the icon.
            _itemM = app.Game.instance.user.items.find(int.Parse(_serverObject["i"].ToString()));
            _itemImage.sprite = ItemIcon.getIcon(_library.createObject<Sprite>(XmlDataAdapter.attrAsString(_itemM.xml, "pic")));
            _itemImage.material = _defaultImageColor;
            _bought.SetActive(false);
            _oldPriceText.text = _serverObject["op"].ToString();
            _counterText.text = app.Game.instance.getText("ITEMS_LEFT").Replace("%COUNT%", _serverObject["a"].ToString());
            _priceText.text = _serverObject["p"].ToString();
            // The "b" flag marks the offer as already bought, which is shown as sold out.
            if (bool.Parse(_serverObject["b"].ToString()))
            {
                showDisable(true);
            }
            // A stock "a" of 0 or less shows the plain SOLD label. This check runs after "b", so
            // when both hold, SOLD replaces OFFER_SOLD_OUT.
            if (int.Parse(_serverObject["a"].ToString()) <= 0)
            {
                showDisable();
            }
        }

        private void showEmpty(bool hide = false)
        {
            _undefinedImage.gameObject.SetActive(!hide);
            _itemImage.gameObject.SetActive(hide);
            _bought.SetActive(hide);
            _oldPrice.SetActive(hide);
            _counter.SetActive(hide);
            _buyBtn.gameObject.SetActive(hide);
        }

        private void showDisable(bool boughtSuccessful = false)
        {
            _bought.SetActive(true);
            // Both labels grey the icon with the gray material and hide the price, counter and buy
            // button.
            _boughtText.text = (boughtSuccessful) ? app.Game.instance.getText("OFFER_SOLD_OUT") : app.Game.instance.getText("SOLD");
            _oldPrice.SetActive(false);
            _counter.SetActive(false);
            _buyBtn.gameObject.SetActive(false);
            _itemImage.material = _grayImageColor;
        }

        public void onBuyButton()
        {
            // Money is compared with price "p" locally. With too little money only the no-currency
            // alert shows and no request is sent.
            if (app.Game.instance.user.money < int.Parse(_serverObject["p"].ToString()))
            {
                app.Game.instance.showNoValuteAlert(false);
            }
            else
            {
                _serverFacade.buySaleItem(onCheckAvailable, onServerError, _locationId);
            }
        }

        private void onCheckAvailable(object serverObject = null)
        {
            JsonData buySaleItem = (JsonData)serverObject;
            // A missing or false status is treated as no stock left: the cached stock becomes 0,
            // so the panel shows as sold if reopened.
            if (JsonDataAdapter.hasOwnProperty(buySaleItem, "status") && bool.Parse(buySaleItem["status"].ToString()))
            {
                showDisable(true);
                itemBuyComplete();
                shopSalesObject[_locationId]["b"] = true;
            }
            else
            {
                showDisable();
                shopSalesObject[_locationId]["a"] = 0;
            }
            // Both outcomes notify the game's OnChanged listeners so the shop button animation is
            // rechecked.
            WindowModelHelper.safeCall(app.Game.instance.OnChanged, "CHECK_SHOP_BUTTON_ANIMATION");
        }

        private void onServerError(object serverObject = null)
        {
        }

        protected void itemBuyComplete()
        {
            // Applies the purchase locally: the count rises by one and price "p" is subtracted
            // from both users, e.g. 120 money and price 50 leave 70. Then the open TNewShop
            // upgrades the device of the same type.
            _itemM.count++;
            int priceForItem = int.Parse(_serverObject["p"].ToString());
            app.Game.instance.user.money -= priceForItem;
            LocalServer.instance.user.decMoney(priceForItem);
            _tSounds.PlaySound("audioSwf_snd_buy");
            showDisable(true);
            TNewShop.instance.buySaleItem(int.Parse(_serverObject["i"].ToString()));
        }
    }

}
