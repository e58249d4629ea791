/*
 * Unity view for the single-item purchase window. Start reads the item from the model and looks up
 * the player's owned entry for its gift and level attributes. From these it picks the cost labels
 * and buttons to show: either a premium button priced in gold, or separate buttons for hard and
 * soft currency. Button handlers forward to the presenter and play a purchase sound. The connect
 * flow logs in through the social manager and then refreshes the ask and connect buttons. While
 * alive, the view listens to user changes to keep the gold total current.
 */
using analytics;
using DigitalRuby.Tween;
using Engine;
using Engine.Localization;
using Models;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using itemsLib;
using kitchenLib.uiLib;
using utils;
using Social;
using Net;
using System;
using Random = UnityEngine.Random;
using System.Collections;
using kitchenLib;
using Zenject;
using sound;
namespace Kitchen
{
    public class BuyItemView : MonoBehaviour, IWindowView
    {
        [Inject] private ILog _log;
        [Inject] private app.ILibrary _library;
        [Inject] private ILocalization _localization;
        [Inject] private ISocialManager _socManager;
        [Inject] private IUIManager _uiManager;
        [Inject] private IServerFacade _serverFacade;
        [Inject] private readonly TSounds _tSounds;

        [SerializeField] private Image _dishImage;
        [SerializeField] private Image _hardIconImage;
        [SerializeField] private GameObject _softInfoPanel;
        [SerializeField] private GameObject _connectTooltipPanel;
        [SerializeField] private GameObject _ingridientPanel;
        [SerializeField] private Text _softTotalText;
        [SerializeField] private Text _itemNameText;
        [SerializeField] private Text _itemDescriptionText;
        [SerializeField] private Text _countText;
        [SerializeField] private Text _costPremiumText;
        [SerializeField] private Text _costHardText;
        [SerializeField] private Text _costText;
        [SerializeField] private Text _giftFreeText;
        [SerializeField] private Button _buyPremiumButton;
        [SerializeField] private Button _buyHardButton;
        [SerializeField] private Button _buyButton;
        [SerializeField] private Button _askButton;
        [SerializeField] private Button _connectButton;
        [SerializeField]private Button _closeButton;

        private BuyItemPresenter _presenter;
        private BuyItemModel _model;
        private Coroutine _hideTooltipCoroutine;

        private ItemData _itemObj;
        private bool _useItem;
        private bool _buyingInLevel;
        private int _gold, _money;
        private int _gift;
        private int _level;
        int _amountKeysToBuy;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // The connect button starts visible only when the player is not logged in; Start may
            // hide it again.
            _presenter = (BuyItemPresenter)presenter;
            _connectButton.gameObject.SetActive(!_socManager.isLoggedIn);
        }

        /// <summary>
        /// Relies on init having set _presenter, because the model is taken from it.
        /// </summary>
        private void Start()
        {
            _model = (BuyItemModel)_presenter.model;

            _itemObj = _model.itemData;
            // Subscribed before the null check, so the unsubscribe in OnDestroy always has a
            // matching handler.
            app.Game.instance.user.OnChanged += onUserDataChanged;

            if (_itemObj == null)
                return;

            var mitem = app.Game.instance.user.items.find(_itemObj.id);

            _gold = _itemObj.gold;
            _money = _itemObj.money;
            // gift and level are read from the player's own item entry, not from the item data.
            _gift = utils.XmlDataAdapter.attrAsInt(mitem.xml, "gift", false);
            _level = utils.XmlDataAdapter.attrAsInt(mitem.xml, "level", false);

            if (_gold > 0 || _gift > 0)
            {
                _costText.text = _gold.ToString();
                _softInfoPanel.SetActive(true);

                // A gift item is free: the price label, currency icon and close button are hidden.
                if (_gift > 0)
                {
                    _giftFreeText.text = _localization["FREE_GIFT"];
                    _giftFreeText.gameObject.SetActive(true);
                    _costText.gameObject.SetActive(false);

                    _hardIconImage.gameObject.SetActive(false);
                    _closeButton.gameObject.SetActive(false);
                }
                // Technic items with a level from 2 to MAX_FREE_GIFT_LEVEL also lose the close
                // button; level 1 and levels above 9 keep it.
                if (mitem.isTechnic && _level > 1 && _level <= BuyItemModel.MAX_FREE_GIFT_LEVEL)
                {
                    _closeButton.gameObject.SetActive(false);
                }
            }

            if (_money > 0)
            {
                _costHardText.text = _money.ToString();
                // The VIP discount is checked only when the user's energy sets contain a
                // subscription entry.
                if (JsonDataAdapter.hasOwnProperty((app.Game.instance.user as MUser).energySets, "subscription"))
                {
                    checkVipDiscount(_buyHardButton, _itemObj.id);
                }
            }

            _askButton.gameObject.SetActive(_socManager.isLoggedIn);

            // Premium mode needs a gold price; a premium item with gold 0 falls through to the
            // normal buttons.
            if (_model.premiumItem && _gold > 0)
            {
                _costPremiumText.text = _gold.ToString();

                _buyHardButton.gameObject.SetActive(false);
                _buyButton.gameObject.SetActive(false);
                _softInfoPanel.gameObject.SetActive(false);

                setSocialButtonsStatus();
            }
            else
            {
                _buyHardButton.gameObject.SetActive(_money > 0);
                // A gift item keeps the soft buy button even when it has no gold price.
                _buyButton.gameObject.SetActive(_gold > 0 || _gift > 0);
                _buyPremiumButton.gameObject.SetActive(false);

                _askButton.gameObject.SetActive(false);
                _connectButton.gameObject.SetActive(false);
            }

            // Inside a level, the ingredient panel is moved to a fixed world position.
            if (_model.buyingInLevel)
            {
                _ingridientPanel.gameObject.transform.position = new Vector3(0, -0.11f);
            }

            // Connecting is offered only when neither direct purchase button is visible.
            if (_buyButton.gameObject.activeSelf || _buyHardButton.gameObject.activeSelf)
                _connectButton.gameObject.SetActive(false);

            // This runs last, so the soft-currency panel ends up visible only when buying inside a
            // level, whatever the branches above set.
            UpdateUITexts();
        }

        private void onUserDataChanged(string arg1, object arg2, object arg3)
        {
            // Only refreshes the gold total while its panel is visible.
            if (_softInfoPanel.activeSelf)
                _softTotalText.text = app.Game.instance.user.gold.ToString();
        }

        private void UpdateUITexts()
        {
            _softTotalText.text = app.Game.instance.user.gold.ToString();
            _softInfoPanel.SetActive(_model.buyingInLevel);

            _dishImage.sprite = ItemIcon.getIcon(_library.createObject<Sprite>(_itemObj.pic));
            _itemNameText.text = _itemObj.name;
            _itemDescriptionText.text = _itemObj.about;
            _itemDescriptionText.gameObject.SetActive(!_model.buyingInLevel);
            _countText.text = _itemObj.count.ToString();
        }

        private void setSocialButtonsStatus()
        {
            _askButton.gameObject.SetActive(_socManager.isLoggedIn);
            _connectButton.gameObject.SetActive(!_socManager.isLoggedIn);
        }

        /// <summary>
        /// Stops a pending tooltip timer so it is not left running on a closing window.
        /// </summary>
        public void closePressed()
        {
            if (_hideTooltipCoroutine != null)
                StopCoroutine(_hideTooltipCoroutine);

            _presenter.closePressed();
        }

        /// <summary>
        /// The sound plays after the request whether or not the model found enough currency.
        /// </summary>
        public void buyPremiumPressed()
        {
            _presenter.buyPremiumPressed();
            _tSounds.PlaySound(SoundConstants.BUY, 0, false, 1f);
        }

        public void buyPressed()
        {
            _presenter.buyPressed();
            _tSounds.PlaySound(SoundConstants.BUY, 0, false, 1f);
        }

        public void askPressed()
        {
            _presenter.askPressed();
        }

        /// <summary>
        /// Stopping the previous coroutine and starting a new one restarts the two-second timer on
        /// every press.
        /// </summary>
        public void onConnectInfoButtonPress()
        {
            if (_hideTooltipCoroutine != null)
                StopCoroutine(_hideTooltipCoroutine);

            _hideTooltipCoroutine = StartCoroutine(showTooltip());
        }

        /// <summary>
        /// Clears the handle when done, so later calls do not try to stop a coroutine that has
        /// already finished.
        /// </summary>
        private IEnumerator showTooltip()
        {
            _connectTooltipPanel.gameObject.SetActive(true);

            yield return new WaitForSeconds(2f);

            _connectTooltipPanel.gameObject.SetActive(false);
            _hideTooltipCoroutine = null;
        }

        public void connectPressed()
        {
            _socManager.login(onConnectCallback);
        }

        /// <summary>
        /// The login result is not checked; the buttons are refreshed from the social manager's
        /// current state.
        /// </summary>
        private void onConnectCallback(bool b)
        {
            setSocialButtonsStatus();
        }

        /// <summary>
        /// Applies a VIP percentage discount to _money when it is positive, otherwise to _gold.
        /// This happens only for items listed under ingameItems in the game XML, and only when
        /// vipStatusInfo has an e entry and TVipStatus.vipTime is positive. The result is rounded
        /// to a whole price: e = 20 gives a factor of 0.8, so a money price of 150 becomes 120.
        /// </summary>
        void checkVipDiscount(Button btn, int itemId)
        {
            var item = XmlDataAdapter.findChild(app.Game.instance.gameXML["ingameItems"], x => XmlDataAdapter.attrAsInt(x, "id", false) == itemId);
            if (item == null)
            {
                return;
            }
            var user = app.Game.instance.user as MUser;
            if (user.vipStatusInfo != null && JsonDataAdapter.hasOwnProperty(user.vipStatusInfo, "e") && TVipStatus.vipTime > 0)
            {
                var subscriptionInPercents = JsonDataAdapter.toLong(user.vipStatusInfo["e"]);
                var discount = (100 - subscriptionInPercents) / 100m;//скидка
                var originalPrice = _money > 0 ? _money : _gold;//старая цена
                var remainingPrice = (_money > 0 ? Math.Round(_money * discount) : Math.Round(_gold * discount));//новая цена со скидкой
                if (_money > 0)
                {
                    _money = (int)remainingPrice;
                }
                else
                {
                    _gold = (int)remainingPrice;
                }
            }
        }

        /// <summary>
        /// Removes the handler added in Start so the user model stops calling into a destroyed
        /// view.
        /// </summary>
        private void OnDestroy()
        {
            var user = app.Game.instance.user;
            user.OnChanged -= onUserDataChanged;
        }
    }
}
