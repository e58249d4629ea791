/*
 * Unity view for the bank offer. setOfferAfterBankView fills old price, current price, discount
 * and money amount. It keeps the purchase id that the buy button sends, along with a money sound.
 * Start replaces the title when the localization has the key.
 */
using System;
using Models;
using UnityEngine;
using UnityEngine.UI;
using Engine;
using Engine.Localization;
using app;
using utils;
using Zenject;
using ILogManager = Engine.ILog;

namespace Kitchen
{
    public class TOfferAfterBankView : MonoBehaviour, IWindowView
    {
        [Inject] private ILog _log;
        [Inject] private readonly ILocalization _localization;
        [Inject] private readonly TSounds _tSounds;
        
        [SerializeField] private Text _titleText;
        [SerializeField] private Text _oldCostText;
        [SerializeField] private Text _buyCostText;
        [SerializeField] private Text _discounText;
        [SerializeField] private Text _offerPriceText;
        
        private TOfferAfterBankPresenter _presenter;
        /// <summary>
        /// Stays empty until setOfferAfterBankView runs; a buy before that sends the empty string.
        /// </summary>
        private string purchseId = String.Empty;

        public TOfferAfterBankView()
        {
        }

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (TOfferAfterBankPresenter) presenter;
        }


        public void closePressed()
        {
            _presenter.closePressed();
        }


        public void buyPressed()
        {
            _presenter.buyPressed(purchseId);
            _tSounds.PlaySound(sound.SoundConstants.MONEY_PICKUP);
        }
        
        public void setOfferAfterBankView(OfferAfterBankData data)
        {
            purchseId = data.purchaseId;
            // The old price reuses the first space-separated word of buyCost as a prefix; buyCost
            // "USD 4.99" with oldCost "9.99" shows "USD 9.99".
            var strings = data.buyCost.Split(' ');
            _oldCostText.text = strings[0] + " " + data.oldCost;
            _buyCostText.text = data.buyCost;
            // A discount of "30" is shown as "-30%".
            _discounText.text = "-" + data.discountPercent + "%";
            _offerPriceText.text = data.offerAmount.ToString();
        }

        private void Start()
        {
            if (_localization.containsString("FB_OFFER")) //при наличии ключа локализации будет выводится переведенное
            {
                _titleText.text = _localization["FB_OFFER"];
            }
        }

    }
}
