/*
 * Unity view for a special offer read from the user's secondOffer JSON. Start caches price, old
 * price, id, discount and reward groups, counts already owned items, then builds one display entry
 * per reward in groups 1 to 3. Buying deducts money locally, sends the purchase to the server, and
 * on reply adds each reward to the user. A transient SpecialOfferItemView binding made in Start is
 * removed in OnDestroy.
 */
using app;
using Engine;
using externalLib;
using Facebook.Unity;
using LitJson;
using Models;
using sound;
using utils;
using System;
using System.Collections.Generic;
using System.Xml;
using kitchenLib;
using kitchenLib.uiLib;
using Net;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen {
    /// <summary>
    /// Display data for one reward row: localized text, a count string, and an icon.
    /// </summary>
    public class SpecialOfferItemData {
        public string itemDescription;
        public string itemCount;
        public Sprite itemSprite;
    }
    
    public class SpecialOfferView : MonoBehaviour, IWindowView {
        [Inject] private ILog _log;
        [Inject] private DiContainer _container;
        [Inject] private readonly TSounds _tSounds;
        [Inject] private readonly IServerFacade _serverFacade;
        [Inject] private readonly ILibrary _library;
        
        [SerializeField] private Transform _itemsContainer;
        [SerializeField] private SpecialOfferItemView _singleItemPrefab;
        [SerializeField] private Text _discountText;
        [SerializeField] private Text _priceText;
        [SerializeField] private Text _oldPriceText;
        [SerializeField] private Transform _boughtBlock;
        [SerializeField] private Button _btnBuyOffer;
        
        private ISpecialOfferPresenter _presenter;
        /// <summary>
        /// Used when the offer JSON has no "d" field.
        /// </summary>
        private int _discount = 75;
        private int _idOffer;
        private int _price;
        private int _oldPrice;
        /// <summary>
        /// Counts reward items that are held, or superseded by a held better item, in the 25% case
        /// only.
        /// </summary>
        private int _techCount;
        /// <summary>
        /// Reward groups keyed by group number, each mapping a reward key to an amount.
        /// </summary>
        private JsonData _allPosition;
        private bool _alreadyBought;

        /// <summary>
        /// Serves both as the highest reward-group key read and as the owned count that marks the
        /// offer as bought.
        /// </summary>
        private static int COUNT_ITEMS = 3;

        public GameObject getGameObject() {
            return gameObject;
        }

        public void init(IWindowPresenter presenter) {
            _presenter = (ISpecialOfferPresenter)presenter;
        }
    
        public void closePressed() {
            _presenter.closePressed();
        }

        /// <summary>
        /// Money is taken and the sound played before the server call; with too little money an
        /// alert is shown. The window closes through buyPressed in both branches.
        /// </summary>
        public void onBuyOffer() {
            if (Game.instance.user.money >= _price) {
                Game.instance.user.money -= _price;
                _tSounds.PlaySound(SoundConstants.MONEY_PICKUP);
                _serverFacade.buyOffer(serverData, null, _idOffer.ToString());
            } else
                Game.instance.showNoValuteAlert();
            _presenter.buyPressed();
        }
        
        /// <summary>
        /// Server callback for the purchase: adds every reward in groups 1 to 3 to the user, then
        /// reports the purchase to analytics.
        /// </summary>
        private void serverData(object o) {
            foreach (KeyValuePair<string, JsonData> pair in _allPosition) {
                // Group keys are parsed as integers, so for keys "1", "2", "3" and "4" only the
                // first three are granted.
                if (Convert.ToInt32(pair.Key) <= COUNT_ITEMS) {
                    foreach (KeyValuePair<string, JsonData> pairs in _allPosition[pair.Key]) {
                        int value = (int) _allPosition[pair.Key][pairs.Key];
                        if (pairs.Key == "gold") {
                            Game.instance.user.gold += value;
                            continue;
                        }
                        if (pairs.Key == "money") {
                            Game.instance.user.money += value;
                            continue;
                        }
                        if (pairs.Key == "30900") {
                            Game.instance.user.starKeys += value;
                            continue;
                        }
                        if (pairs.Key == "30999" || pairs.Key == "energy") {
                            Game.instance.user.energy += value;
                            continue;
                        }
                        //прочие предметы
                        MItem temp = Game.instance.user.items.find(Convert.ToInt32(pairs.Key));
                        if (temp != null) {
                            temp.count += value;
                            continue;
                        } else {
                            _log.logError("Нет такого предмета в TSecondOffer.");
                        }
                    }   
                }
            }
            // Reported as one purchase named offer_ plus the offer id, priced in money.
            analytics.DevToDevController.instance.inAppPurchase("offer_" + _idOffer, "offer", 1,
                new Dictionary<string, int> {{"money", _price}});
        }

        private void Start() {
            JsonData tempSecondOffer = Game.instance.user.secondOffer;
            _log.log(Json.ToJson(tempSecondOffer, false, false));
            // добываем данные, пришедшие данные записываем в кэширующие переменные
            if (tempSecondOffer.hasOwnProperty("op")) {
                // Price fields go through toInt, while id and discount are read with a direct int
                // cast.
                _oldPrice = tempSecondOffer["op"].toInt();
            }
            if (tempSecondOffer.hasOwnProperty("i")) {
                _idOffer = (int) tempSecondOffer["i"];
            }
            if (tempSecondOffer.hasOwnProperty("p")) {
                _price = tempSecondOffer["p"].toInt();
            }
            if (tempSecondOffer.hasOwnProperty("r")) {
                _allPosition = tempSecondOffer["r"];
            }
            if (tempSecondOffer.hasOwnProperty("d")) {
                _discount = (int) tempSecondOffer["d"];
            }

            _oldPriceText.text = _oldPrice.ToString();
            _discountText.text = _discount + "%";
            _priceText.text = _price.ToString();
            
            XmlNodeList items = Game.instance.gameXML["items"].ChildNodes;
            // проверяем последние 3 предмета
            foreach (KeyValuePair<string, JsonData> pair in _allPosition) {
                if (Convert.ToInt32(pair.Key) <= COUNT_ITEMS) {
                    // With a 25% discount every numeric reward key is treated as an item; an item
                    // counts as owned if held or if a higher-code item of the same type is held.
                    if (_discount == 25) {// если скидка равна 25, то у меня только тех. предметы и деньги / здесь проверяем, нет ли у меня более улучшенных версий этих предметов(складывает тех и бустеров и обменков)
                        foreach (KeyValuePair<string, JsonData> pairs in _allPosition[pair.Key]) {
                            if (!int.TryParse(pairs.Key, out int techId))
                                continue;
                            MItem temp = Game.instance.user.items.find(techId);
                            if (temp.count > 0) {
                                _techCount++;
                                continue;
                            } else {
                                bool hasBetter = false;
                                foreach (XmlNode item in items) {
                                    MItem itemData = Game.instance.user.items.find(item.attrAsInt("id"));
                                    // Only "item" nodes held by the user, of the same type and
                                    // with a higher code, count as better: a missing code 2 item
                                    // counts if a held code 5 item of that type exists.
                                    if (item.Name == "item" && itemData.count > 0 && temp.type == itemData.type && temp.code < itemData.code)
                                        hasBetter = true;
                                }
                                if (hasBetter)
                                    _techCount++;
                            }
                        }
                    }
                }
            }
            // With a discount other than 25 the count stays zero, so the offer never shows as
            // bought.
            _alreadyBought = _techCount >= COUNT_ITEMS;
            
            // заполняем список данных для вьювов
            List<SpecialOfferItemData> data = new List<SpecialOfferItemData>();
            foreach (KeyValuePair<string, JsonData> pair in _allPosition) {
                if (Convert.ToInt32(pair.Key) <= COUNT_ITEMS) {
                    foreach (KeyValuePair<string, JsonData> pairs in _allPosition[pair.Key]) {
                        var tempData = new SpecialOfferItemData();
                        switch (pairs.Key) {
                            case "gold":
                                tempData.itemDescription = Game.instance.getText("GOLD_TOOLTIP_TEXT");
                                break;
                            case "money":
                                tempData.itemDescription = Game.instance.getText("MONEY_TOOLTIP_TEXT");
                                break;
                            case "energy":
                                tempData.itemDescription = Game.instance.getText("PRODUCT_TOOLTIP_TEXT");
                                break;
                            default:
                                if (int.TryParse(pairs.Key, out int idItem)) {
                                    MItem itemData = Game.instance.user.items.find(idItem);
                                    if (itemData != null)
                                        tempData.itemDescription = Game.instance.getText("ITEMS_PROD_ID_" + idItem);
                                    else
                                        _log.logErrorFormat("can't find item with id: {0}", idItem);
                                } else
                                    _log.logErrorFormat("can't parse itemId from key: {0}", pairs.Key);
                                break;
                        }
                        // At 25% the row shows no count; otherwise it shows the reward amount,
                        // such as 500 for "money": 500.
                        tempData.itemCount = _discount == 25 ? string.Empty : _allPosition[pair.Key][pairs.Key].ToString();
                        // Tries the icon path "id" plus the key first, so "gold" tries "idgold"
                        // and then falls back to "gold".
                        tempData.itemSprite = ItemIcon.getIcon(_library.isPathAvailable("id" + pairs.Key) ? _library.createObject<Sprite>("id" + pairs.Key) : _library.createObject<Sprite>(pairs.Key));
                        data.Add(tempData);
                    }
                }
            }
            
            // определяем состояние окна: куплен/не куплен
            _boughtBlock.gameObject.SetActive(_alreadyBought);
            // Hides the parent of the old-price text, not only the text itself.
            _oldPriceText.transform.parent.gameObject.SetActive(!_alreadyBought);
            _btnBuyOffer.interactable = !_alreadyBought;
            
            // добавляем айтемы в набор
            _container.Bind<SpecialOfferItemView>().FromComponentInNewPrefab(_singleItemPrefab).AsTransient();
            // The first entry fills the serialized item already in the window, and each later
            // entry gets a new instance, so three rewards give one reused view and two new ones.
            for (int i = 0; i < data.Count; i++) {
                if (i > 0) {
                    SpecialOfferItemView itemView = _container.Resolve<SpecialOfferItemView>();
                    GameObject item = itemView.gameObject;
                    item.transform.SetParent(_itemsContainer.transform);
                    item.transform.localScale = Vector3.one;
                    itemView.setData(data[i]);
                }
                else
                    _singleItemPrefab.setData(data[i]);
            }
        }

        private void OnDestroy() {
            // Removes the binding made in Start, so the window can bind it again the next time it
            // opens.
            _container.Unbind<SpecialOfferItemView>();
        }
    }
}
