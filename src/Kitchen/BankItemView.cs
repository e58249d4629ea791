/*
 * Fills one bank offer row from an XML product node and hands that node to OnClick when the buy
 * button is pressed. setData reads the count, the localized price, the sale percentage and the
 * infinity bonus. A factor above 1 clears the sale label and shows an extra-amount label instead.
 */
using System;
using System.Xml;
using app;
using kitchenLib;
using Purchases;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using utils;

namespace Kitchen
{
    public class BankItemView : MonoBehaviour
    {
        [Inject]
        private readonly IPurchasesManager _purchasesManager;
        
        public Transform unlimitedPanel;

        public Image itemImage;
        public Text quantity;
        public Text bonus;
        public Text sale;
        public Text unlimitedDescription;

        public Text time;
        public Text price;
        public Button buyItem;

        private XmlNode _model;
        private int _index;

        public Action<XmlNode> OnClick;

        public void setData(XmlNode model, float factor)
        {
            _model = model;

            this.quantity.text = _model.attrAsString("count");
            this.price.text = this._purchasesManager.GetProductPrice(this._model, string.Empty);
            
            // int.Parse throws if the sale attribute is not a number; a value of zero or less
            // hides the sale label.
            var factorInt = int.Parse(_model.attrAsString("sale"));
            this.sale.text = factorInt <= 0 ? string.Empty : Game.instance.getText("BANK_SALE") + _model.attrAsString("sale") +"%";

            var bonusValue = _model.getChildrenOfType("bonus")[0].findChild(x => x.attrAsString("infinity") != string.Empty).attrAsString("infinity");
            int bonusInt = int.Parse(bonusValue);
            
            this.unlimitedPanel.gameObject.SetActive(bonusInt > 0);
            // Integer division happens before rounding, so 7200 seconds shows 2 and 5400 seconds
            // shows 1.
            this.time.text = Game.instance.getText("BANK_FOR") + Math.Round((decimal)(bonusInt / 3600)) + Game.instance.getText("BUY_INFINITY_TEXT_2");
            this.unlimitedDescription.text = Game.instance.getText("BANK_INFINITY");

            if (factor > 1)
            {
                // The extra amount is count times (factor - 1): a count of 100 with a factor of
                // 1.5 shows +50.
                this.bonus.text = "+" + _model.attrAsInt("count", false)*(factor - 1) ;
                this.sale.text = string.Empty;
            }
            else
            {
                this.bonus.text = string.Empty;
            }
        }

        public void BuyItemPressed()
        {
            if (OnClick != null) OnClick(_model);
        }
    }
}
