/*
 * Model of the bank window, which sells gold or money packs through the purchases manager. The
 * static show decides which bank window opens. A purchase goes from buyItem to the success
 * listener and then through checkPayOffer. checkPayOffer either waits for the pay-offer result or
 * finishes at once, and both paths end in buyItemSuccess or close. _newItem keeps the bought item
 * so the bonus window can show it.
 */
using System;
using Engine;
using Purchases;
using UnityEngine;
using UnityEngine.Events;
using utils;
using System.Xml;
using LitJson;
using Net;
using Social;
using sound;
using Zenject;
using Xmls;

namespace Kitchen
{

    public class BankModel : IBankModel
    {
        /// <summary>
        /// Results passed to the UI manager on close: CANCEL for the close button and OK after a
        /// purchase.
        /// </summary>
        public class Result
        {
            public const string OK = "ok";
            public const string CANCEL = "cancel";
        }

        private readonly IUIManager _uiManager;
        private readonly IPurchasesManager _aipManager;

        private bool _isGold;
        private XmlNode _newItem;

        public BankModel(IUIManager uiManager, IPurchasesManager aipManager)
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

        /// <summary>
        /// serverFacade defaults to null, but the pay-offer branch calls it, so callers must pass
        /// it whenever that offer can be active. Every branch forwards the window's close to
        /// onClosed when one is given and passes gold to setData.
        /// </summary>
        public static void show(bool gold, IUIManager uiManager, int layer = UIManager.FREE_LAYER, IServerFacade serverFacade = null, Action<Window, object> onClosed = null)
        {
            if (app.Game.instance.user.nPayOfferModel.active())
            {
                serverFacade.updateNPayOfferData((obj) =>
                {
                    // A reply that is JsonData with a "bp" key refreshes the offer. Any other
                    // reply turns the offer off. In both cases the plain bank opens afterwards.
                    if (obj is JsonData && JsonDataAdapter.hasOwnProperty((JsonData)obj, "bp"))
                    {
                        app.Game.instance.user.nPayOfferModel.updateData(((JsonData)obj)["bp"]);
                    }
                    else
                    {
                        app.Game.instance.user.nPayOfferModel.deactivate();
                    }
                    uiManager.showWindow(typeof(TBank), layer, (Window sender, object result) =>
                    {
                        if (onClosed != null)
                        {
                            onClosed(sender, result);
                        }
                    }).setData(gold);
                }, (data) =>
                {
                    // If the refresh fails, the offer is turned off and the plain bank still
                    // opens.
                    app.Game.instance.user.nPayOfferModel.deactivate();
                    uiManager.showWindow(typeof(TBank), layer, (Window sender, object result) =>
                    {
                        if (onClosed != null)
                        {
                            onClosed(sender, result);
                        }
                    }).setData(gold);
                });
            }
            else if (TOfferBuyAgain.instance != null && TOfferBuyAgain.instance.active)
            {
                uiManager.showWindow(typeof(TBankWithOffer), layer, (Window sender, object result) =>
                {
                    if (onClosed != null)
                    {
                        onClosed(sender, result);
                    }
                }).setData(gold);
            }
            else
            {
                uiManager.showWindow(typeof(TBank), layer, (Window sender, object result) =>
                {
                    if (onClosed != null)
                    {
                        onClosed(sender, result);
                    }
                }).setData(gold);
            }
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
            // Closes only while the UI manager finds a TBank window; otherwise the call does
            // nothing.
            if (_uiManager.findWindow(typeof(TBank)) != null)
            {
                _uiManager.closeWindow(this, isCanceled ? Result.CANCEL : Result.OK);
            }
        }

        public void buyItem(XmlNode data)
        {
            _newItem = data;
            // The cast assumes the manager is a PurchasesManager. The handler removes itself when
            // the first success event arrives.
            _aipManager.Buy(XmlDataAdapter.attrAsString(data, "purchase_id"));
            (_aipManager as PurchasesManager).onPurchaseSucceeded.AddListener(onPurchaseDoneHandler);
        }

		private void onPurchaseDoneHandler(string productId, string transactionID, bool isSandbox)
		{
            (_aipManager as PurchasesManager).onPurchaseSucceeded.RemoveListener(onPurchaseDoneHandler);

            checkPayOffer();
		}

		/// <summary>
		/// If a buy-again offer is waiting (activeAndWait above zero), it becomes active, the top
		/// panel is refreshed and its status is set to Active. The window then closes with OK.
		/// </summary>
		public void buyItemSuccess(object obj = null)
        {
            if (TOfferBuyAgain.instance != null
                && TOfferBuyAgain.instance.activeAndWait > 0)
            {
                TOfferBuyAgain.instance.active = true;
                TUpPanel.instance.checkBuyAgain();

                TOfferBuyAgain.instance.setBuyAgainState(SpecialOffersWrapper.BenefitOfferStatus.Active);
            }
            close(false);
        }

        private void checkPayOffer()
        {
            if (app.Game.instance.user.nPayOfferModel.active())
            {
                app.Game.instance.user.nPayOfferModel.PaymentResultAction += onWinNPayBonus;
            }
            else
            {
                buyItemSuccess();
            }
        }

        private void onWinNPayBonus(JsonData data)
        {
            app.Game.instance.user.nPayOfferModel.PaymentResultAction -= onWinNPayBonus;
            // A reply with "bw" opens BankNPayWindow with the bought item and the integer read
            // from bw.c, then ends the offer and closes the bank. int.Parse throws if that value
            // is not an integer.
            if (JsonDataAdapter.hasOwnProperty(data, "bw"))
            {
                _uiManager.showWindow(typeof(BankNPayWindow), -1, null).setData(_newItem, int.Parse(data["bw"]["c"].ToString()));
                app.Game.instance.user.nPayOfferModel.deactivate();
                close(false);
            }
            else
            {
                // Without "bw", a false "ia" turns the offer off, and the purchase then finishes
                // normally.
                if (!(bool)data["ia"])
                {
                    app.Game.instance.user.nPayOfferModel.deactivate();
                }
                buyItemSuccess();
            }
        }
    }
}
