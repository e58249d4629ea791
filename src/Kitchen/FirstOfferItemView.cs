/*
 * Shows the first-purchase offer. serverData fills the new and old amounts and the price from
 * server JSON and from the offer and payment XML. A child ClickReciever, found on enable, reports
 * pointer releases. The view turns each release into an OnChanged event named by
 * FIRST_OFFER_ITEM_EVENT_TYPE that carries this view, so listeners can read idOffer, purchaseId,
 * countBuy and price.
 */
using System;
using System.Collections.Generic;

using Engine;
using externalLib;
using kitchenLib;
using UnityEngine;
using UnityEngine.UI;

using Zenject;
using LitJson;
using Xmls;
using utils;

using Purchases;

namespace Kitchen
{
	/// <summary>
	/// Итем предложения первой покупки 
	/// </summary>
	public class FirstOfferItemView : MonoBehaviour
	{
        [Inject]
        private readonly IPurchasesManager _purchasesManager;
        
        [Inject]
	    private readonly OffersXmlWrapper _offersXml;
        
        [Inject]
        private readonly PaymentsXmlWrapper _paymentsXml;

		[SerializeField]
		private Text _newOfferAmount;
		[SerializeField]
		private Text _oldOfferAmount;
		[SerializeField]
		private Text _buyPrice;

		private ClickReciever _clickReciever;
		private string _idOffer;
		private string _purchaseId;
		private int _countBuy;
		private double _price;

		public Action<string,object,object> OnChanged {get;set;}

		public string idOffer
		{
			get
			{
				return _idOffer;
			}
		}	

		public string purchaseId
		{
			get
			{
				return _purchaseId;
			}
		}

		public int countBuy
		{
			get
			{
				return _countBuy;
			}
		}

		public double price
		{
			get
			{
				return _price;
			}
		}

		/// <summary>
		/// Заполняет данные об оффере
		/// </summary>
		/// <param name="value">Данные оффера с сервера</param>
		public void serverData(JsonData value)
		{
			// Without an r entry nothing changes and the previous values remain.
			if (!value.hasOwnProperty("r")) return;

			var o = value["r"];
			// r is read as a two-level object; every leaf overwrites the amount, so with several
			// leaves the last one enumerated wins.
			foreach(KeyValuePair<string, JsonData> pair0 in o)
			{
				foreach (KeyValuePair<string, JsonData> pair1 in pair0.Value)
				{
					this._newOfferAmount.text = value["r"][pair0.Key][pair1.Key].ToString();
					this._countBuy = (int)value["r"][pair0.Key][pair1.Key];
				}
			}

			this._idOffer = value["i"].ToString();

			// The payments XML gives the store product id, and the offers XML gives the default
			// price passed to GetProductPrice.
			var node = this._paymentsXml.getOfferById(this._idOffer);
			this._purchaseId = node.attrAsString("purchase_id");
			this._oldOfferAmount.text = value["op"].ToString();
			
			var defaultPrice = this._offersXml.getOffer(this._idOffer).attrAsString("price");
            this._buyPrice.text = this._purchasesManager.GetProductPrice(node, defaultPrice);
            
			this._price = (double)value["p"];
		}

		public static string FIRST_OFFER_ITEM_EVENT_TYPE = "firstOfferItemEvent";

		private void OnEnable()
		{
			_clickReciever = gameObject.GetComponentInChildren<ClickReciever>();
			_clickReciever.objectToPass = this;
			_clickReciever.onClick.AddListener(OnClicked);
		}	

		private void OnClicked (bool isDown, UnityEngine.EventSystems.PointerEventData eventData, object passedObject)
		{
			// Only the release (isDown false) raises the event, so one press and release makes one
			// call.
			if (!isDown)
			{
				WindowModelHelper.safeCall(OnChanged, FIRST_OFFER_ITEM_EVENT_TYPE, null, passedObject);
			}
		}

		private void OnDestroy()
		{
			_clickReciever.onClick.RemoveListener(OnClicked);
		}
	}
}
