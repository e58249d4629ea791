/*
 * Window model for the first-offer popup. buy starts a purchase through the purchases manager and
 * closes the window at once, without waiting for the purchase result. setData pushes the offer
 * list to listeners through OnChanged under the key "firstOfferData".
 */
using System;
using System.Collections.Generic;
using LitJson;
using Purchases;
using utils;
using Zenject;

namespace Kitchen
{
    public class FirstOfferModel : IFirstOfferModel
    {
        private readonly Engine.IUIManager _uiManager;
        private readonly IPurchasesManager _purchasesManager;

        public FirstOfferModel(Engine.IUIManager uiManager, IPurchasesManager purchasesManager)
        {
            _uiManager = uiManager;
            _purchasesManager = purchasesManager;
        }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
        }

        public void buy(string purchaseId)
        {
            _purchasesManager.Buy(purchaseId);
            close();
        }

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }

        public void setData(object data)
        {
            // The as-cast turns any other type into null, and that null is still passed on as the
            // new value.
            var data1 = data as List<JsonData>;

            Engine.WindowModelHelper.safeCall(OnChanged, "firstOfferData", null, data1);
        }

        public void destroy()
        {
        }
    }
}
