/*
 * Displays the buy-energy window and passes its button presses to the presenter. init must run
 * before Start, because Start reads the model through the presenter. Start fills prices and
 * amounts from the model and the payments XML, and builds the list of packs the purchase buttons
 * use. It also starts the tip bubble when closeWin is set and sets the button and ad state. The ad
 * panel is refreshed by the ads controller's AvailabilityChanged event, subscribed in Awake and
 * removed in OnDestroy, and by a coroutine that checks once a second.
 */
using UnityEngine;
using UnityEngine.UI;
using Engine;
using utils;
using Zenject;
using System.Xml;
using Social;
using app;
using Xmls;
using DigitalRuby.Tween;
using System.Collections;
using System.Collections.Generic;
using Purchases;
using Engine.Localization;
using advertising;


namespace Kitchen
{
    public class BuyEnergyView : MonoBehaviour, IWindowView
    {
        #region Injection properties
        [Inject]
        private ILog _log;
        [Inject]
        private ISocialManager _social;
        [Inject]
        private PaymentsXmlWrapper _paymentsXml;
        [Inject]
        private IPurchasesManager _purchasesManager;
        [Inject]
        private AdvertismentXmlWrapper _advertismentXmlWrapper;
        [Inject]
        private ILocalization _localization;
        #endregion

        #region Public view properties
        public GameObject bubbleContent;

        public Button connect;
        public Button askEnergy;
        public Button buyEnergy;
        public Button buyForReal;
        public Button buyUnlimited1;
        public Button buyUnlimited2;

        public Text askEnergyQuantity;
        public Text buyEnergyQuantity;
        public Text buyForRealQuantity;

        public Text buyPrice;
        public Text buyForRealPrice;

        public Text unlimited1Price;
        public Text unlimited2Price;

        public Text askEnergyText;
        public Text askEnergyDescription;

        public Text unlimited1Description;
        public Text unlimited2Description;

        public Text bubbleTips;

        public Image buyEnergyMoneyImage;

        [SerializeField] private Material _defaultImageColor;
        [SerializeField] private Material _grayImageColor;
        #endregion

        #region Private view properties
        /// <summary>
        /// One WaitForSeconds is reused by every pass of AdsIconUpdate rather than allocating a new
        /// one each second.
        /// </summary>
        WaitForSeconds delay = new WaitForSeconds(1f);

        [SerializeField]
        private GameObject adPanel = null;
        [SerializeField]
        private Text adRewardQty = null;

        private BuyEnergyPresenter _presenter;
        private LitJson.JsonData energySets;
        private FloatTween scaleTween;
        private Coroutine bubbleCoroutine;
        /// <summary>
        /// Filled once in Start. The purchase buttons index into it.
        /// </summary>
        private System.Collections.Generic.List<XmlNode> items = new System.Collections.Generic.List<XmlNode>();
        #endregion

        [SerializeField] Text _availiabilityIconText = null;
        [SerializeField] Text _availiabilityIconTitle = null;
        bool adsWasShown = false;
        IEnumerator AdsIconUpdate()
        {
            // Waits one frame before the first check.
            yield return null;
            while (!adsWasShown)
            {
                // At full energy the ad panel and its timer labels are hidden. While the ad is
                // limited, the timer shows the time left and the panel is refreshed only if the ad
                // was available. Otherwise the panel is refreshed every second.
                if (app.Game.instance.user.maxEnergy <= app.Game.instance.user.energy)
                {
                    if (adPanel.gameObject.activeSelf)
                    {
                        adPanel.gameObject.SetActive(false);
                        _availiabilityIconText.gameObject.SetActive(false);
                        _availiabilityIconTitle.gameObject.SetActive(false);
                    }
                }
                else if (advertising.MonetizedAdsController.instance.isLimited("restore_products"))
                {
                    string text = string.Empty;
                    long numSeconds = advertising.MonetizedAdsController.instance.GetTimeLeft("restore_products");
                    text = mwUtils.SecToTime(numSeconds, false, _localization);
                    _availiabilityIconText.text = text;
                    if (_adAvailable)
                    {
                        updateAd();
                    }
                }
                else
                {
                    updateAd();
                }
                yield return delay;
            }

        }

        private void Start()
        {
            // Logged-out users see the connect prompt text instead of the friend-request
            // description.
            askEnergyDescription.text = app.Game.instance.getText(!_social.isLoggedIn ? "ENERGY_FB_CONNECT" : "FOODSTUFF_DESC_1");
            energySets = app.Game.instance.user.energySets["hard"];

            // Pack 13 is the real-money energy pack whose count and price fill the buy-for-real
            // labels.
            XmlNode paymentItem = _paymentsXml.paymentsXml().findChild(x => x.attrAsString("id") == "13");
            buyEnergyQuantity.text = "+" + _presenter.model.needEnergy;
            buyForRealQuantity.text = "+" + paymentItem.attrAsString("count");
            buyPrice.text = _presenter.model.priceEnergy;
            buyForRealPrice.text = _purchasesManager.GetProductPrice(paymentItem);
            string[] available = new string[] { "14", "15", "16", "17" };
            // Items keeps ids 14 to 17 whose status is not "0", in that order, then adds pack 13.
            // The unlimited buttons use items[0] and items[1], and the real-money button uses
            // the last entry, which is always pack 13.
            for (int i = 0; i < available.Length; i++)
            {
                XmlNode item = _paymentsXml.paymentsXml().findChild(x => x.attrAsString("id") == available[i]);
                string status = item.attrAsString("status");
                if (status != "0")
                    items.Add(item);
            }
            items.Add(paymentItem);
            // Example: if 14 and 16 have status 0, items is 15, 17, 13. If only 17 is active,
            // items is 17, 13, so the second unlimited button shows pack 13. At least one of 14 to
            // 17 must be active for items[1] to exist.
            unlimited1Price.text = _purchasesManager.GetProductPrice(items[0]);
            unlimited2Price.text = _purchasesManager.GetProductPrice(items[1]);
            unlimited1Description.text = app.Game.instance.getText("FOODSTUFF_DESC_4");
            unlimited2Description.text = app.Game.instance.getText("FOODSTUFF_DESC_5");

            // closeWin starts the repeating tip bubble. Otherwise the bubble is hidden for the
            // window's lifetime.
            if (_presenter.model.closeWin)
            {
                bubbleTips.text = app.Game.instance.getText("BUBBLE_PRODUCTS_FIRST_TEXT");

                bubbleCoroutine = StartCoroutine(bubbleWaitTween());
            }
            else
            {
                bubbleContent.gameObject.SetActive(false);
            }

            updateButtonsStatus();

            // Refreshes the ad panel at once when money is short, instead of waiting for the first
            // pass of AdsIconUpdate.
            if (_presenter.model.notEnoughMoney)
            {
                updateAd();
            }

            onAnimationStart();
            StartCoroutine(AdsIconUpdate());
        }

        void Awake()
        {
            MonetizedAdsController.instance.AvailabilityChanged += updateAd;
        }

        /// <summary>
        /// True only when the ad can be shown and the model reports not enough money. AdsIconUpdate
        /// and watchAdStart read it.
        /// </summary>
        bool _adAvailable = false;
        void updateAd()
        {
            Debug.Log("[AD] BuyEnergyView update...");
            bool limited = MonetizedAdsController.instance.isLimited("restore_products");
            // A limited ad keeps the panel visible but disables its button and halves its alpha.
            adPanel.gameObject.GetComponentInChildren<Button>(true).enabled = !limited;
            adPanel.gameObject.GetComponent<CanvasGroup>().alpha = limited ? .5f : 1f;

            _adAvailable = MonetizedAdsController.instance.isAvailable("restore_products", false) && _presenter.model.notEnoughMoney;
            adPanel.gameObject.SetActive(_adAvailable);
            // The countdown labels show only for an ad that is available but limited.
            _availiabilityIconText.gameObject.SetActive(_adAvailable && limited);
            _availiabilityIconTitle.gameObject.SetActive(_adAvailable && limited);

            if (_adAvailable)
            {
                XmlNode xmlRewardData = _advertismentXmlWrapper.getAdReward("restore_products");
                // Without a reward entry in the advertising XML, the amount text falls back to 5.
                adRewardQty.text = xmlRewardData != null ? xmlRewardData.attrAsString("energy") : "5";
            }
        }

        public void updateButtonsStatus()
        {
            // When needEnergy is 0, the buy and ask visuals switch to the gray material and both
            // buttons are disabled so they stop responding. Example: after buyEnergySuccess
            // needEnergy is 0, so both buttons turn gray and inactive.
            buyEnergy.image.material = int.Parse(_presenter.model.needEnergy) > 0 ? _defaultImageColor : _grayImageColor;
            buyPrice.material = int.Parse(_presenter.model.needEnergy) > 0 ? _defaultImageColor : _grayImageColor;
            buyEnergyMoneyImage.material = int.Parse(_presenter.model.needEnergy) > 0 ? _defaultImageColor : _grayImageColor;
            askEnergy.image.material = int.Parse(_presenter.model.needEnergy) > 0 ? _defaultImageColor : _grayImageColor;
            askEnergyText.material = int.Parse(_presenter.model.needEnergy) > 0 ? _defaultImageColor : _grayImageColor;
            askEnergy.enabled = int.Parse(_presenter.model.needEnergy) > 0 ? true : false;
            buyEnergy.enabled = int.Parse(_presenter.model.needEnergy) > 0 ? true : false;
        }

        #region IWindowView implementation

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = presenter as BuyEnergyPresenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void askEnergyPressed()
        {
            _presenter.askEnergyPressed();
        }

        public void buyEnergyPressed()
        {
            _presenter.buyEnergyPressed();
        }

        public void buyForRealPressed()
        {
            // Pack 13 is always the last entry added in Start.
            _presenter.buyForRealPressed(items[items.Count - 1]);
        }

        public void buyUnlimited1Pressed()
        {
            _presenter.buyUnlimited1Pressed(items[0]);
        }

        public void buyUnlimited2Pressed()
        {
            _presenter.buyUnlimited2Pressed(items[1]);
        }

        #endregion

        public void onAnimationStart()
        {
            // Logged-in users get the ask-friends button, and others get the connect button in its
            // place.
            askEnergy.gameObject.SetActive(_social.isLoggedIn);
            connect.gameObject.SetActive(!_social.isLoggedIn);
        }

        public void connectPressed()
        {
            _presenter.connectPressed();
        }

        /// <summary>
        /// Each cycle waits 2 seconds, shrinks the bubble from 1 to 0 over 0.5 seconds, then calls
        /// bubbleTween with the flag flipped. Starting from false, the second text shows next, then
        /// the first, alternating each cycle.
        /// </summary>
        private IEnumerator bubbleWaitTween(bool scaleDown = false)
        {
            yield return new WaitForSeconds(2);

            scaleTween = bubbleContent.gameObject.Tween("bubbleTips", 1f, 0f, 0.5f, TweenScaleFunctions.Linear, t =>
            {
                bubbleContent.transform.localScale = new Vector3(t.CurrentValue, t.CurrentValue);
            }, t =>
            {
                scaleTween = null;
                bubbleTween(!scaleDown);
            });
        }

        private void bubbleTween(bool scaleDown)
        {
            // The text is swapped while the bubble is at scale 0. The bubble then grows back, and
            // the wait restarts with the same flag, which bubbleWaitTween flips again.
            bubbleTips.text = app.Game.instance.getText(scaleDown ? "BUBBLE_PRODUCTS_SECOND_TEXT" : "BUBBLE_PRODUCTS_FIRST_TEXT");

            scaleTween = bubbleContent.gameObject.Tween("bubbleContent", 0f, 1f, 0.5f, TweenScaleFunctions.Linear, t =>
            {
                bubbleContent.transform.localScale = new Vector3(t.CurrentValue, t.CurrentValue);
            }, t =>
            {
                scaleTween = null;
                bubbleCoroutine = StartCoroutine(bubbleWaitTween(scaleDown));
            });
        }

        void OnDestroy()
        {
            if (bubbleCoroutine != null)
            {
                StopCoroutine(bubbleCoroutine);
            }

            if (scaleTween != null)
            {
                // DoNotModify leaves the bubble at whatever scale it had when stopped.
                scaleTween.Stop(TweenStopBehavior.DoNotModify);
            }

            scaleTween = null;
            // Removing the handler stops the ads controller from calling updateAd on this
            // destroyed view.
            MonetizedAdsController.instance.AvailabilityChanged -= updateAd;
        }

        public void watchAdStart()
        {
            // Refreshes availability first, so the decision to show the ad uses the current state.
            updateAd();
            if (_adAvailable)
            {
                MonetizedAdsController.instance.showIncentivizedAd("restore_products");
            }
            else
            {
                Debug.LogFormat("watchAdStart pressed, is available={0}", _adAvailable);
            }

        }
    }
}
