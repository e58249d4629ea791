/*
 * Unity view for the offer shown after losing a level. On Start it reads the active offer from the
 * user's JSON data and looks it up in the offers and payments XML for active time, purchase id and
 * prices. It fills texts and reward images, then starts a one-second countdown that closes the
 * window at zero. Buying forwards the purchase id, clears the user's active offer and stops the
 * countdown.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using utils;
using Engine;
using app;
using Models;
using Purchases;

// ReSharper disable once CheckNamespace
namespace Kitchen
{
	public class OfferAfterLoseView : MonoBehaviour, IWindowView
	{
		[Zenject.Inject]
		ILog _log;
		
		[Zenject.Inject]
		private ILibrary _library;
		
		[Zenject.Inject]
		private readonly IPurchasesManager _purchasesManager;
		
		[Zenject.Inject]
		private readonly Xmls.PaymentsXmlWrapper _paymentsXml;
		
		[Zenject.Inject]
		private readonly Xmls.OffersXmlWrapper _offersXml;
		
		[SerializeField]
		private Text _bubleText;
        
        [SerializeField]
        private Text _item1Description;
        
        [SerializeField]
        private Text _item2Description;
        
        [SerializeField]
        private Text _price;
        
        [SerializeField]
        private Text _oldPrice;
        
        [SerializeField]
        private Image _item1Image;
        
        [SerializeField]
        private Image _item2Image;
        
        private IOfferAfterLosePresenter _presenter;
        private string _offerId;
        private string _offerPrice;
        private string _offerOldPrice;
        /// <summary>
        /// Seconds left. The countdown coroutine decrements it, and buyPressed reads it to decide
        /// whether to stop the coroutine.
        /// </summary>
        private float _second;
        private Coroutine _timerCoroutine;
        private JsonData _itemObj = new JsonData();
        private int _windowTimeActive;
        private string _purchaseId;
        
        
        private void Start()
        {
	        _itemObj = Game.instance.user.offerAfterLose;
	        
	        // The offer id "i" keys both the offers and payments lookups below.
	        _offerId = _itemObj["i"].ToString();
	        
	        var getOffer = _offersXml.getOffer(_offerId);
	        
	        // window_time_active must parse as an integer, or int.Parse throws.
	        _windowTimeActive = int.Parse(XmlDataAdapter.attrAsString(getOffer, "window_time_active"));
	        
	        var getOfferById = _paymentsXml.getOfferById(_offerId);
	        
	        _purchaseId = XmlDataAdapter.attrAsString(getOfferById, "purchase_id");
	        
	        _offerPrice = _purchasesManager.GetProductPrice(getOfferById,
		        XmlDataAdapter.attrAsString(getOffer, "price"));
	        
	        _offerOldPrice = _purchasesManager.GetOldProductPrice(getOfferById,
		        XmlDataAdapter.attrAsString(getOffer, "old_price"));
	        
	        // The countdown starts four seconds above the active time. With window_time_active 10
	        // it starts at 14, keeps the tooltip for 14 to 11, then shows 10 down to 0.
	        _second = _windowTimeActive + 4;
	        
	        _bubleText.text = Game.instance.getText("OFFER_AFTER_LOSE_TOOLTIP");
	        
	        _price.text = _offerPrice;
	        _oldPrice.text = _offerOldPrice;
	        
	        loadItem();
	        _timerCoroutine = StartCoroutine(startCountdown(_second));
        }
        
        
        private void loadItem()
        {
	        // Rewards are the item children of the offer's reward/items node.
	        var offerRewards = XmlDataAdapter.getChildrenOfType((_offersXml.getOffer(_offerId))["reward"]["items"], "item");
	        foreach (XmlNode rew in offerRewards)
	        {
		        // Reward id 30999 fills slot 1 with the energy text and icon. Any other reward
		        // fills slot 2 from the user's matching item, so with several such rewards the
		        // last one read wins.
		        if (XmlDataAdapter.attrAsString(rew, "id") == "30999")
		        {
			        _item1Description.text = Game.instance.getText("OFFER_AFTER_LOSE_ENERGY");
			        _item1Image.sprite = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>("30999"));
		        }
		        else
		        {
			        MItem item = Game.instance.user.items.find(Convert.ToInt32(XmlDataAdapter.attrAsString(rew, "id")));
			        // The icon comes from the game XML entry for the user item's code, not from
			        // the reward node.
			        XmlNode itemCurrent = Game.instance.gameXML.getItem(item.code);
			        string itemPic = XmlDataAdapter.attrAsString(itemCurrent, "pic");
			        _item2Description.text = Game.instance.getText("ITEMS_PROD_ID_" + item.code);
			        _item2Image.sprite = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(itemPic));
		        }
	        }
        }
        
        
        /// <summary>
        /// Ticks once per second. Text switches from the tooltip to the remaining seconds once
        /// within the active time. At zero closePressed is called, and the loop ends after the next
        /// decrement.
        /// </summary>
        private System.Collections.IEnumerator startCountdown(float countdownValue = 10)
        {
            _second = countdownValue;
            
            while (_second >= 0)
            {
                if (_second <= _windowTimeActive)
                {
	                _bubleText.text = _second.ToString();
                }
                
                if (_second <= 0)
                {
                    closePressed();
                }
                
                yield return new WaitForSeconds(1.0f);
                
                _second--;
            }
        }

        public GameObject getGameObject()
        {
	        return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
	        _presenter = (IOfferAfterLosePresenter) presenter;
        }

        public void closePressed()
        {
	        _presenter.closePressed();
        }


        public void buyPressed()
        {
            _presenter.buyPressed(_purchaseId);
            
            // Игрок купил оффер, но по нему программа начала цикл, который не дождался завершения оффера, следовательно призы начисляется не будут.
            if (Game.instance.user.offerAfterLoseActive != null)
            {
		        Game.instance.user.offerAfterLoseActive = null;
            }
            
            // When zero or below, the coroutine has already called closePressed and ends on its
            // next wake, so it is stopped only while time remains.
            if (_second > 0)
            {
                StopCoroutine(_timerCoroutine);
            }
        }

        /// <summary>
        /// Stops the countdown so it cannot call the presenter after the view is gone.
        /// </summary>
        private void OnDestroy()
        {
            if (_timerCoroutine != null)
            {
                StopCoroutine(_timerCoroutine);
            }
        }
	}
}
