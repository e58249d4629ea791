/*
 * Shows one repeat-purchase offer built from an XML node and passes that node to OnClick on buy.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using app;
using utils;
using Zenject;

namespace Kitchen
{
	public class BankItemWithOfferView: MonoBehaviour
	{
        [Inject]
        private readonly Purchases.IPurchasesManager _purchasesManager;
		
		[SerializeField]
		private Image itemImage;
		[SerializeField]
		private Text quantity;
		[SerializeField]
		private Text bonus;
		[SerializeField]
		private Text price;
		[SerializeField]
		private Button buyItem;

		private XmlNode _model;

		public Action<XmlNode> OnClick;

		public void setData(XmlNode model)
		{
			_model = model;

			string count = _model.attrAsString("count");
			this.quantity.text = count;

			// The bonus is count times the user's offer multiplier c, minus one: a count of 100
			// with c of 2 shows +100.
			this.bonus.text = "+"+Convert.ToDouble(count)*(Convert.ToDouble(Convert.ToInt32(Game.instance.user.offerBuyAgain["c"].ToString()))-1);
			this.price.text = this._purchasesManager.GetProductPrice(this._model, string.Empty);
		}

		public void BuyItemPressed()
		{
            if (OnClick != null) OnClick(_model);
		}
	}
}
