/*
 * Model for the bank variant shown while a buy-again offer is active. It stores the chosen tab,
 * starts a purchase by its purchase_id and listens once for success. On success it closes with OK
 * and marks the offer as Received. Unlike BankModel, it closes without looking for an open window
 * and has no pay-offer step.
 */
using System.Xml;
using Engine;
using Purchases;
using UnityEngine;
using utils;
using UnityEngine.Events;
using System;
using Xmls;

namespace Kitchen
{

    public class BankWithOfferModel : IBankWithOfferModel
    {
        private readonly IUIManager _uiManager;
        private readonly IPurchasesManager _aipManager;

        private bool _isGold;
        private XmlNode _newItem;

        public BankWithOfferModel(IUIManager uiManager, IPurchasesManager aipManager)
        {
            _uiManager = uiManager;
            _aipManager = aipManager;
        }

        public string error { get; private set; }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void setData(bool isGold)
        {
            _isGold = isGold;
        }

        public bool isGold
        {
            get { return _isGold; }
        }

        public void close(bool isCanceled)
        {
            _uiManager.closeWindow(this, isCanceled ? BankModel.Result.CANCEL : BankModel.Result.OK);
        }

        public void buyItem(XmlNode data)
        {
            _newItem = data;
            _aipManager.Buy(XmlDataAdapter.attrAsString(data, "purchase_id"));
            (_aipManager as PurchasesManager).onPurchaseSucceeded.AddListener(onPurchaseDoneHandler);
        }

        private void onPurchaseDoneHandler(string productId, string transactionID, bool isSandbox)
        {
            (_aipManager as PurchasesManager).onPurchaseSucceeded.RemoveListener(onPurchaseDoneHandler);

            // The window closes first and the offer status is set afterwards, so
            // TOfferBuyAgain.instance must exist at that point.
            buyItemSuccess(null);
            TOfferBuyAgain.instance.setBuyAgainState(SpecialOffersWrapper.BenefitOfferStatus.Received);
        }

        public void buyItemSuccess(object obj)
        {
            close(false);
        }

    }

}
