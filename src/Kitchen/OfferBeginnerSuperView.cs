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
	/// View for the beginner super offer: the good set on the left, the super set on the right,
	/// each with its store price and buy button.
	/// </summary>
	public class OfferBeginnerSuperView : MonoBehaviour, IWindowView
	{
		[Inject] private readonly IPurchasesManager _purchasesManager;
		[Inject] private readonly Xmls.PaymentsXmlWrapper _paymentsXml;
		[Inject] private readonly Xmls.OffersXmlWrapper _offersXml;

		[SerializeField] private Text _leftPrice;
		[SerializeField] private Text _rightPrice;
		[SerializeField] private Button _buyLeftButton;
		[SerializeField] private Button _buyRightButton;
		[SerializeField] private Button _closeButton;

		private IOfferBeginnerSuperPresenter _presenter;
		private string _leftPurchaseId;
		private string _rightPurchaseId;

		private void Start()
		{
			_leftPurchaseId = showPrice(OfferBeginnerSuperModel.LEFT_OFFER_ID, _leftPrice);
			_rightPurchaseId = showPrice(OfferBeginnerSuperModel.RIGHT_OFFER_ID, _rightPrice);

			_buyLeftButton.onClick.AddListener(() => _presenter.buyLeftPressed(_leftPurchaseId));
			_buyRightButton.onClick.AddListener(() => _presenter.buyRightPressed(_rightPurchaseId));
			_closeButton.onClick.AddListener(() => _presenter.closePressed());
		}

		/// <summary>
		/// Fills the price of the offer and returns its purchase id.
		/// </summary>
		private string showPrice(string offerId, Text price)
		{
			XmlNode payment = _paymentsXml.getOfferById(offerId);
			price.text = _purchasesManager.GetProductPrice(payment, _offersXml.getOffer(offerId).attrAsString("price"));
			return payment.attrAsString("purchase_id");
		}

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (IOfferBeginnerSuperPresenter) presenter;
		}
	}
}
