/*
 * Unity view of the bank. It fills the gold and money slots from the payments XML and switches
 * between the two tabs. It shows an offer-wall button while an ad is available and a pay-offer
 * panel with the previous winner. Start builds the list and opens the tab the model's isGold
 * requests, so init must have supplied the presenter before Start. Closing can chain into offer
 * popups, and ad availability is subscribed in Awake and released in OnDestroy.
 */
using System;
using Engine;
using Purchases;
using Social;
using UnityEngine;
using UnityEngine.UI;
using utils;

using System.Collections.Generic;
using Zenject;
using Xmls;
using System.Xml;
using sound;

using System.Collections;

namespace Kitchen
{
    public class BankView : MonoBehaviour, IWindowView
    {
        [Inject] private ILog _log;
        [Inject] private readonly ISocialManager _socManager;
        [Inject] private readonly IUIManager _uiManager;
        [Inject] private readonly TSounds _tSounds;
        [Inject] private readonly PaymentsXmlWrapper _paymentsXml;

        private IBankPresenter _presenter;

        [SerializeField] public BankItemView[] moneyItems;
        [SerializeField] public BankItemView[] goldItems;

        [SerializeField] public GameObject _nPaymentPart;
        [SerializeField] public GameObject _lotteryTimer;

        [SerializeField] public Text _nameNPaymentWinner;
        [SerializeField] public Text _currentNPaymentState;
        [SerializeField] public Text _timerForLotteryTF;
        [SerializeField] private RawImage _friendSocialImage;

        [SerializeField]
        private GameObject getForFreeBtn;

        public Transform moneyContainer;
        public Transform goldContainer;
        public Button moneyTab;
        public Button goldTab;

        private void Awake()
        {
            advertising.MonetizedAdsController.instance.AvailabilityChanged += updateAd;
        }

        /// <summary>
        /// Cached ad availability, which switchTabs reads so the free button shows only on the
        /// money tab.
        /// </summary>
        private bool _adAvailable;

        private void Start()
        {
            _adAvailable = false;
           
            updateAd();
            createList();
            switchTabs(_presenter.model.isGold);
    
        }
        

        private void updateAd()
        {
            Debug.Log("[AD] BankView update...");
            
            _adAvailable = advertising.MonetizedAdsController.instance.isAvailable("", true);
            getForFreeBtn.gameObject.SetActive(_adAvailable);

        }

        public void getForFreePressed()
        {
            // Availability is checked again on press, since it may have changed after the button
            // was last updated.
            updateAd();
            if (_adAvailable )
            {
                advertising.MonetizedAdsController.instance.showOfferWall("");
            }
            else
            {
                Debug.LogFormat("getForFreePressed pressed, is available={0}", _adAvailable);
            }
            
        }

        #region Engine.IWindow impl

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IBankPresenter)presenter;
        }
        #endregion

        public void closePressed()
        {
            _presenter.closePressed();

            bool popupShown = false;

            // Prefix 2 is marked as FB by the inline note. Each returned offer opens its own
            // window on layer -1, and any one of them suppresses the first-offer popup.
            if (_socManager.socialNetwork.networkIdPrefix() == 2)
            { // only for FB
                var results = app.Game.instance.user.checkCurrentFBOffer();
                if (results != null)
                {
                    foreach (var result in results)
                    {
                        _uiManager.showWindow(result.Key, -1).setData(result.Value);
                        popupShown = true;
                    }
                }
            }

            // The first-offer popup opens only for payers with at least one first offer, and only
            // when no FB popup was shown.
            if (popupShown == false && app.Game.instance.user.firstOffer.Count > 0 && app.Game.instance.user.isPayer)
            {
                _uiManager.showWindow(typeof(FirstOfferPopup), -1).setData(app.Game.instance.user.firstOffer);
            }
        }

        public void moneyTabPressed()
        {
            switchTabs(false);
        }

        public void goldTabPressed()
        {
            switchTabs(true);
        }

        /// <summary>
        /// The gold tab always hides the free button, and the money tab shows it only if an ad was
        /// last found available. Every switch, including the one from Start, plays the pickup
        /// sound.
        /// </summary>
        public void switchTabs(bool isGold)
        {
            moneyContainer.gameObject.SetActive(!isGold);
            goldContainer.gameObject.SetActive(isGold);

            if (isGold)
            {
                getForFreeBtn.gameObject.SetActive(false);
            }
            else
            {
                getForFreeBtn.gameObject.SetActive(_adAvailable);
            }

            _tSounds.PlaySound(SoundConstants.MONEY_PICKUP, 0, false, 1f);
        }

        private void createList()
        {
            // Slots are indexed by list position. Gold entries use i and money entries use i minus
            // goldItems.Length, so the slots line up only when all gold entries come first and
            // fill goldItems exactly. Example: with 4 gold slots, entry i = 5 fills moneyItems[1].
            // Entries of any other type are skipped.
            List<XmlNode> payments = _paymentsXml.getPayments();

            for (int i = 0; i < payments.Count; i++)
            {
                if (XmlDataAdapter.attrAsString(payments[i], "type") == "gold")
                {
                    goldItems[i].setData(payments[i], app.Game.instance.user.bankFactor);
                    goldItems[i].OnClick = buyItem;
                }
                if (XmlDataAdapter.attrAsString(payments[i], "type") == "money")
                {
                    moneyItems[i - goldItems.Length].setData(payments[i], app.Game.instance.user.bankFactor);
                    moneyItems[i - goldItems.Length].OnClick = buyItem;
                }
            }
            // A positive bankFactorTime shows the timer and hands the presenter's closePressed to
            // the bank timer as its callback.
            if (app.Game.instance.user.bankFactorTime > 0)
            {
                _lotteryTimer.SetActive(true);
                app.Game.instance.user.bankTimer.addData(TimeHelperType.BankViewHelper, _timerForLotteryTF, _presenter.closePressed);
            }

            // The panel needs both an active offer and a logged-in social account, and showing it
            // shifts the whole window 120 units to the right.
            if (app.Game.instance.user.nPayOfferModel.active() && _socManager.isLoggedIn)
            {
                _nPaymentPart.SetActive(true);
                gameObject.transform.localPosition = new Vector3(120, 0, 0);
                if (!string.IsNullOrEmpty(app.Game.instance.user.nPayOfferModel.previousWinnerPhoto))
                {
                    StartCoroutine(downloadAvatar(app.Game.instance.user.nPayOfferModel.previousWinnerPhoto));
                }
                _nameNPaymentWinner.text = app.Game.instance.user.nPayOfferModel.previousWinnerName;
                _currentNPaymentState.text = app.Game.instance.getText("N_PAY_CURRENT_STATE").Replace("%CURRENT%", app.Game.instance.user.nPayOfferModel.currentPayNumber.ToString())
                    .Replace("%NEED%", app.Game.instance.user.nPayOfferModel.bonusPayNumber.ToString());
            }
        }

        private System.Collections.IEnumerator downloadAvatar(string avatarUrl)
        {
            // The image stays hidden during the download and is shown again afterwards; if the
            // request fails, the old texture is kept.
            _friendSocialImage.enabled = false;
            if (string.IsNullOrEmpty(avatarUrl))
            {
                yield return null;
            }

            WWW www = new WWW(avatarUrl);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                _friendSocialImage.texture = www.texture;
            }
            _friendSocialImage.enabled = true;
        }

        private void buyItem(XmlNode data)
        {
            _presenter.buyItem(data);
        }

        public void OnDestroy()
        {
            advertising.MonetizedAdsController.instance.AvailabilityChanged -= updateAd;
        }
    }
}
