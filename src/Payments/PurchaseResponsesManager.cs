/*
 * Turns purchase results reported by the purchases manager into game effects. The constructor
 * subscribes two handlers to the concrete manager's success and failure events. A failure shows a
 * negative result window, and closing that window raises a public event. A success reports
 * real-money analytics, records one-time offers as bought and flags the user as a payer. It then
 * grants rewards read from the matching payment XML node, using a parser chosen through the
 * container. Money and gold go through a coroutine that applies offer and bank multipliers and may
 * wait for a server reply, so they can be credited after the success window appears. Other rewards
 * are credited at once to both the game user and the local server user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using app;
using Engine;
using Kitchen;
using LitJson;
using Server;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using Zenject;
using Object = System.Object;

namespace Payments
{
    public class PurchaseResponsesManager : IPurchaseResponsesManager
    {
        /// <summary>
        /// Set by the constructor, unlike the fields below, which Zenject fills by field injection
        /// after construction; the handlers use those fields, so they must not fire before
        /// injection finishes.
        /// </summary>
        private readonly Purchases.IPurchasesManager _purchaseManager;
        [Inject]
        private readonly Xmls.PaymentsXmlWrapper _paymentsXml;
        [Inject]
        private readonly IUIManager _uiManager;
        [Inject]
        private readonly DiContainer _container;
        [Inject]
        private readonly ILog _log;
        [Inject]
        private readonly Net.IServerFacade _serverFacade;
        [Inject]
        private readonly Engine.ICoroutineHost _coroutineHost;

        /// <summary>
        /// Listeners run when the failure result window is closed, through CloseAction.
        /// </summary>
        public UnityEvent onPurchaseFailureCloseWindow
        {
            get { return _onPurchaseFailureCloseWindow; }
        }

        public PurchaseResponsesManager(Purchases.IPurchasesManager purchaseManager)
        {
            _purchaseManager = purchaseManager;
            (_purchaseManager as global::Purchases.PurchasesManager).onPurchaseSucceeded.AddListener(onPurchaseDoneHandler);
            (_purchaseManager as global::Purchases.PurchasesManager).onPurchaseFailed.AddListener(onPurchaseFailedHandler);
        }

        private void onPurchaseFailedHandler(string productId, string error)
        {
            Debug.Log("PAYMENT FAILED RESPONSE :: " + productId + " | " + error);
            // The result window gets false to show failure; CloseAction is its close callback.
            _uiManager.showWindow(typeof(PurchaseResultWindow), -1, CloseAction).setData(false);
        }

        private readonly UnityEvent _onPurchaseFailureCloseWindow = new UnityEvent();

        private void CloseAction(Engine.Window win, Object obj)
        {
            onPurchaseFailureCloseWindow.Invoke();
        }

        /// <summary>
        /// Resolved from the container on the first successful purchase and reused afterwards.
        /// </summary>
        private Models.IMUser _user;

        private void onPurchaseDoneHandler(string productId, string transactionID, bool isSandbox)
        {
            System.Xml.XmlNode payment = _paymentsXml.getPaymentByPurchaseId(productId);
            // A missing payment node is only logged: statistics, offer recording and the payer
            // flag still run, and getRewardParser then returns null, so no rewards are granted and
            // no window is shown.
            if (payment == null)
            {
                _log.logErrorFormat("payment info not found for: productId={0}, transactionID={1}", productId,
                    transactionID);
            }

            Debug.Log("PAYMENT SUCCESS RESPONSE :: " + productId);

            // Analytics go out before any reward is credited.
            sendStatistics(productId, transactionID, isSandbox);

            if (productId != string.Empty)
            {
                // Any product id containing "1004" sets the "1004" preference to 1 and makes the
                // start-levels offer unavailable.
                if (productId.IndexOf("1004") != -1)
                {
                    PlayerPrefsModifyHelper.SetInt("1004", 1);
                    StartLevelsOfferModel.unavailableAfterBuying = true;
                }
            }

            setOffersStatus(productId);

            if (null == _user)
            {
                _user = _container.Resolve<Models.IMUser>();
            }
            _user.isPayer = true;

            RewardParser parser = getRewardParser(payment);
            if (parser != null)
            {
                List<PaymentReward> rewards = parser.getRewards(payment);
                // The success window is shown only when the parser yields at least one reward; an
                // empty or null list is logged with the parser type and purchase id.
                if (rewards != null && rewards.Count > 0)
                {
                    addRewards(rewards);
                    // Shown right after the reward coroutines start, so money and gold may still
                    // be pending.
                    _uiManager.showWindow(typeof(PurchaseResultWindow), -1, null).setData(true);
                }
                else
                {
                    _log.logErrorFormat("no rewards parsed: parserType={0}, purchase={1}", parser.GetType().Name,
                        utils.XmlDataAdapter.attrAsString(payment, "purchase_id"));
                }
            }
        }

        /// <summary>
        /// Takes the parser id from the payment's "file" attribute, falling back to "purchase", and
        /// resolves a RewardParser bound under that id. Returns null after logging when no binding
        /// exists, and null without logging when payment is null.
        /// </summary>
        private RewardParser getRewardParser(System.Xml.XmlNode payment)
        {
            if (payment != null)
            {
                string parserId = utils.XmlDataAdapter.hasOwnProperty(payment, "file")
                    ? utils.XmlDataAdapter.attrAsString(payment, "file")
                    : "purchase" /*default parser*/;
                RewardParser parser = _container.TryResolveId<RewardParser>(parserId);
                if (parser == null)
                {
                    _log.logErrorFormat("resource parser not found: parserId={0}, purchase={1}", parserId,
                        utils.XmlDataAdapter.attrAsString(payment, "purchase_id"));
                }

                return parser;
            }

            return null;
        }

        /// <summary>
        /// Multiplies the base amount in up to three steps, then calls callback once with the type
        /// and final amount. Example: base 100 with an active buy-again offer whose coefficient is
        /// 2 gives 200; a bank factor of 1.5 with time left gives 300; an active n-pay offer whose
        /// server reply has bw.c = 2 gives 600.
        /// </summary>
        private IEnumerator checkOfferCoefficients(string type, int initialValue, Action<string, int> callback)
        {
            // Starts true, so the wait loop is skipped when no server request is made.
            bool isRequestCompleted = true;
            int rewardAmount = initialValue;

            if (null != TOfferBuyAgain.instance && TOfferBuyAgain.instance.active)
            {
                rewardAmount *= Convert.ToInt32(Game.instance.user.offerBuyAgain["c"].ToString());
            }

            if (Game.instance.user.bankFactor > 1f && Game.instance.user.bankFactorTime > 0)
            {
                rewardAmount = (int) Math.Round(rewardAmount * Game.instance.user.bankFactor);
                // Clearing the time consumes the bank factor, so a reward that reaches this check
                // after the reset is not multiplied by it.
                Game.instance.user.bankFactorTime = 0;
            }

            //npay
            if (Game.instance.user.nPayOfferModel.active())
            {
                isRequestCompleted = false;
                // Both the success and the error callback set the flag, so the wait ends either
                // way; on error the amount keeps only the earlier multipliers. On success the
                // reply is also passed to the offer's PaymentResultAction when one is set.
                this._serverFacade.getNPayBonusState(
                    delegate(object data)
                    {
                        JsonData jsonData = data as JsonData;
                        if (utils.JsonDataAdapter.hasOwnProperty(jsonData, "bw"))
                        {
                            rewardAmount *= int.Parse(jsonData["bw"]["c"].ToString());
                        }

                        if (Game.instance.user.nPayOfferModel.PaymentResultAction != null)
                        {
                            Game.instance.user.nPayOfferModel.PaymentResultAction(jsonData);
                        }

                        isRequestCompleted = true;
                    }, delegate { isRequestCompleted = true; });
            }

            // Yields one frame at a time until a server callback has run.
            while (!isRequestCompleted)
            {
                yield return null;
            }

            callback(type, rewardAmount);
        }

        /// <summary>
        /// Credits the final amount to both the game user and the local server user; any type other
        /// than money or gold is ignored.
        /// </summary>
        private void rewardResult(string type, int reward)
        {
            switch (type)
            {
                case "money":
                    Game.instance.user.money += reward;
                    LocalServer.instance.user.addMoney(reward);
                    break;
                case "gold":
                {
                    Game.instance.user.gold += reward;
                    LocalServer.instance.user.addGold(reward);
                    break;
                }
            }
        }

        private void addRewards(List<PaymentReward> rewards)
        {
            SItem sitem = new SItem();
            // Each count string goes through int.Parse, so a non-numeric count throws and the
            // remaining rewards in the list are not applied.
            for (int i = 0; i < rewards.Count; i++)
            {
                PaymentReward paymentReward = rewards[i];
                switch (paymentReward.type)
                {
                    case "money":
                        int m_reward = int.Parse(paymentReward.count);
                        _coroutineHost.StartCoroutine(checkOfferCoefficients("money", m_reward, rewardResult));
                        break;
                    case "gold":
                        int g_reward = int.Parse(paymentReward.count);
                        _coroutineHost.StartCoroutine(checkOfferCoefficients("gold", g_reward, rewardResult));
                        break;
                    case "keys":
                    // Keys and energy accept either a name or a numeric code as the type.
                    case "30900":
                    {
                        int keys = int.Parse(paymentReward.count);
                        Game.instance.user.starKeys += keys;
                        LocalServer.instance.user.addKeys(keys);
                        break;
                    }
                    case "energy":
                    case "30999":
                    {
                        int energy = int.Parse(paymentReward.count);
                        Game.instance.user.energy += energy;
                        LocalServer.instance.user.addEnergy(energy);
                        break;
                    }
                    case "energy_max":
                    {
                        // Refills energy to the current maximum only when it is below it; the
                        // reward count is not read.
                        if (Game.instance.user.energy < Game.instance.user.maxEnergy)
                        {
                            Game.instance.user.energy = Game.instance.user.maxEnergy;
                            LocalServer.instance.user.setEnergy(Game.instance.user.energy);
                        }
                        break;
                    }
                    case "energy_add_max":
                    {
                        // Raises the maximum by count, then refills energy to the new maximum.
                        // Example: max 30 and count 5 give max 35 and energy 35.
                        int newMax = int.Parse(paymentReward.count);
                        Game.instance.user.maxEnergy += newMax;
                        LocalServer.instance.user.setMaxEnergy(Game.instance.user.maxEnergy);
                        if (Game.instance.user.energy < Game.instance.user.maxEnergy)
                        {
                            Game.instance.user.energy = Game.instance.user.maxEnergy;
                            LocalServer.instance.user.setEnergy(Game.instance.user.energy);
                        }
                        break;
                    }
                    case "energy_no_limit":
                    {
                        int additionalTime = int.Parse(paymentReward.count);
                        Game.instance.user.unlimitedEnergyTime += additionalTime;
                        LocalServer.instance.user.addInfinityEnegryTime(additionalTime);
                        break;
                    }
                    // Any other type is parsed as a numeric item id, and that item's count in the
                    // user's item list is increased.
                    default: //items
                    {
                        String itemId = paymentReward.type;
                        int count = int.Parse(paymentReward.count);
                        Models.MItem item = Game.instance.user.items.find(int.Parse(itemId));
                        item.count += count;
                        sitem.addItem(itemId, count);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first one-time offer code contained in the product id whose product the
        /// purchases manager knows. It appends that code to the stored "bo" array, creating an
        /// array when none is stored, and saves it asynchronously. It then mirrors the array into
        /// the user's inactive offers and refreshes that offer's visibility. A match whose product
        /// is unknown moves on to the next code; the loop stops after one code is recorded.
        /// </summary>
        private void setOffersStatus(string productId)
        {
            for (int i = 0; i < DefaultContants.ONETIME_OFFERS_LIST.Length; i++)
            {
                if (productId.IndexOf(DefaultContants.ONETIME_OFFERS_LIST[i]) != -1)
                {
                    var product = _purchaseManager.GetProduct(productId);
                    if (product != null)
                    {
                        JsonData jDataOffers = (JsonData) LocalDataManager.getDataByKey("u", "bo");
                        if (null != jDataOffers)
                        {
                            jDataOffers.Add(DefaultContants.ONETIME_OFFERS_LIST[i]);
                        }
                        else
                        {
                            jDataOffers = new JsonData();
                            jDataOffers.SetJsonType(JsonType.Array);
                            jDataOffers.Add(DefaultContants.ONETIME_OFFERS_LIST[i]);
                        }

                        Dictionary<string, object> pairs = new Dictionary<string, object>();
                        pairs.Add("bo", jDataOffers);
                        LocalDataManager.asyncDataUpdate("u", "bo", pairs);

                        Game.instance.user.inActiveOffers = jDataOffers;
                        Game.instance.updateOffersVisability(DefaultContants.ONETIME_OFFERS_LIST[i]);
                        break;
                    }
                }
            }
        }

        private void sendStatistics(string productId, string transactionID, bool isSandbox)
        {
            // Sandbox purchases are never reported.
            if (isSandbox)
            {
                return;
            }
            var product = _purchaseManager.GetProduct(productId);
            if (product != null)
            {
                // The localized decimal price is cast to float and sent with the store's ISO
                // currency code; unknown products send nothing.
                decimal purchase_price = product.metadata.localizedPrice;
                string purchase_currency = product.metadata.isoCurrencyCode;
                DevToDev.Analytics.RealPayment(transactionID, (float)purchase_price, productId, purchase_currency);
            }
        }
    }
}
