/*
 * Model for the offer shown after the bank. setData takes the offer as JSON and reads the money
 * amount from its reward set. It uses the id "i" to find the payment entry and the matching offers
 * XML entry for discount and prices. The result is published as an "offerData" change. buy starts
 * the purchase and then closes the window.
 */
using System.Collections.Generic;
using Engine;
using LitJson;
using utils;
using Xmls;
using Zenject;

namespace Kitchen
{
    public class TOfferAfterBankModel : ITOfferAfterBankModel
    {
        [Inject] private ILog _log;
        private readonly IUIManager _uiManager;
        private readonly Purchases.IPurchasesManager _purchasesManager;
        private readonly PaymentsXmlWrapper _paymentsXml;
        private readonly OffersXmlWrapper _offersXml;

        private JsonData _rewardSet;
        private JsonData _offer;

        public TOfferAfterBankModel
        (
            IUIManager uiManager,
            Purchases.IPurchasesManager purchasesManager,
            OffersXmlWrapper offersXml,
            PaymentsXmlWrapper paymentsXml
        )
        {
            _uiManager = uiManager;
            _purchasesManager = purchasesManager;
            _offersXml = offersXml;
            _paymentsXml = paymentsXml;
        }
        
        public System.Action<string, object, object> OnChanged { get; set; }

        public void init() { }

        public void destroy() { }

        public void buy(string purchseId)
        {
            _purchasesManager.Buy(purchseId);
            close();
        }

        public void close()
        {
            _uiManager.closeWindow(this);
        }


        /// <summary>
        /// offerInfo must be JsonData with keys "r" and "i"; otherwise the as-cast yields null and
        /// the indexing below fails.
        /// </summary>
        public void setData(object offerInfo)
        {
            _offer = offerInfo as JsonData;
            var tOfferAfterBankData = new OfferAfterBankData();
            //убираем лишние ноды и остаются те в которых находятся сами объекты 
            _rewardSet = _offer["r"];

            //ищем ноду, в которой есть нода с индексом "деньги" и забираем ее значение
            foreach (KeyValuePair<string, JsonData> rewardThingsType in _rewardSet)
            {
                // The reward set is scanned two levels deep, and any inner "money" key sets
                // offerAmount. With several such keys the last one read wins; for example,
                // {"c":{"money":500}} gives 500.
                foreach (KeyValuePair<string, JsonData> curencyFromTables in _rewardSet[rewardThingsType.Key])
                {
                    if (curencyFromTables.Key == "money")
                    {
                        tOfferAfterBankData.offerAmount = (int) _rewardSet[rewardThingsType.Key][curencyFromTables.Key];
                    }
                }
            }

            //делаем преобразование i в строку из typeOff
            var offerType = _offer["i"].ToString();

            //определяем offerId из payment.xml
            var currentOffer = _paymentsXml.getOfferById(offerType);

            //получаем нужный офер из списка офферов
            tOfferAfterBankData.discountPercent = XmlDataAdapter.attrAsString(
                _offersXml.getOffer(XmlDataAdapter.attrAsString(currentOffer, "id")), "discount");
            // buyCost comes from the purchases manager, given the payment node and the offers XML
            // price.
            tOfferAfterBankData.buyCost = _purchasesManager.GetProductPrice(currentOffer,
                XmlDataAdapter.attrAsString(_offersXml.getOffer(XmlDataAdapter.attrAsString(currentOffer, "id")),
                    "price"));
            // oldCost is the raw old_price attribute and, unlike buyCost, does not go through the
            // purchases manager.
            tOfferAfterBankData.oldCost = XmlDataAdapter.attrAsString(
                _offersXml.getOffer(XmlDataAdapter.attrAsString(currentOffer, "id")), "old_price");
            // The same "i" value used above as the payment lookup key, here taken as an integer.
            tOfferAfterBankData.offerId = (int) _offer["i"];
            tOfferAfterBankData.purchaseId = XmlDataAdapter.attrAsString(currentOffer, "purchase_id");
            // The presenter listens for "offerData" and reads the data object from the new-value
            // argument.
            WindowModelHelper.safeCall(OnChanged, "offerData", null, tOfferAfterBankData);
        }
    }
}
