/*
 * Fills in the beginner kit offer window on Start. The payment entry for the kit's offer id
 * supplies the purchase_id kept for the buy button, and together with the price attribute from the
 * offers data it gives the store price that is shown. Both buttons go to the presenter that init
 * stores, so init has to run before a click.
 */
using System.Xml;
using Engine;
using Purchases;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace Kitchen
{
	/// <summary>
	/// View for the beginner kit offer: its price from the store and the buy and close buttons.
	/// </summary>
	public class OfferBeginnersKitView : MonoBehaviour, IWindowView
	{
		[Inject] private readonly IPurchasesManager _purchasesManager;
		[Inject] private readonly Xmls.PaymentsXmlWrapper _paymentsXml;
		[Inject] private readonly Xmls.OffersXmlWrapper _offersXml;

		[SerializeField] private Text _price;
		[SerializeField] private Button _buyButton;
		[SerializeField] private Button _closeButton;

		private IOfferBeginnersKitPresenter _presenter;
		private string _purchaseId;

		private void Start()
		{
			XmlNode payment = _paymentsXml.getOfferById(OfferBeginnersKitModel.OFFER_ID);
			_purchaseId = payment.attrAsString("purchase_id");
			_price.text = _purchasesManager.GetProductPrice(payment,
				_offersXml.getOffer(OfferBeginnersKitModel.OFFER_ID).attrAsString("price"));

			_buyButton.onClick.AddListener(buyPressed);
			_closeButton.onClick.AddListener(closePressed);
		}

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (IOfferBeginnersKitPresenter) presenter;
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}

		public void buyPressed()
		{
			// Sends the purchase_id read in Start, which is still null before Start has run.
			_presenter.buyPressed(_purchaseId);
		}
	}
}
