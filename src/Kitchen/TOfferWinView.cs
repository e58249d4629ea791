using System.Xml;
using Engine;
using LitJson;
using Purchases;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace Kitchen
{
	/// <summary>
	/// View for the action offer window: the offer's title and store price with buy and close.
	/// </summary>
	public class TOfferWinView : MonoBehaviour, IWindowView
	{
		[Inject] private readonly IPurchasesManager _purchasesManager;
		[Inject] private readonly Xmls.PaymentsXmlWrapper _paymentsXml;

		[SerializeField] private Text _title;
		[SerializeField] private Text _price;
		[SerializeField] private Button _buyButton;
		[SerializeField] private Button _closeButton;

		private TOfferWinPresenter _presenter;
		private string _purchaseId;

		/// <summary>
		/// The offer arrives through setData after the window opens, so it is read here. Its "i" is
		/// the offer id in the payments data and "t" its title; without an offer only close works.
		/// </summary>
		private void Start()
		{
			_closeButton.onClick.AddListener(() => _presenter.closePressed());
			JsonData action = _presenter.model.userAction;
			if (action == null)
				return;
			_title.text = JsonDataAdapter.hasOwnProperty(action, "t") ? action["t"].ToString() : string.Empty;
			XmlNode payment = _paymentsXml.getOfferById(action["i"].ToString());
			_purchaseId = payment.attrAsString("purchase_id");
			_price.text = _purchasesManager.GetProductPrice(payment, JsonDataAdapter.hasOwnProperty(action, "p") ? action["p"].ToString() : string.Empty);

			_buyButton.onClick.AddListener(() => _presenter.buyPressed(_purchaseId));
		}

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (TOfferWinPresenter) presenter;
		}
	}
}
