/*
 * Runs the purchase flow for an item as a coroutine. A buy dialog is shown, and its result decides
 * whether to make the server-side purchase, open a bank offer, ask friends, or report
 * cancellation. A confirmed purchase waits for the server reply, then updates the user's item
 * count or currency, records analytics, plays a sound and finally calls success. All steps run on
 * the injected coroutine host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine;
using Models;

using UnityEngine;

namespace buy
{
    public class Buy
    {
        private readonly ICoroutineHost _coroutineHost;
        private readonly IUIManager _uiManager;
        private readonly ILog _log;
        private readonly IMUser _user;
        private readonly Net.IServerFacade _serverFacade;
        private readonly utils.TSounds _tSounds;
        private readonly Purchases.IPurchasesManager _aipManager;
        private readonly Payments.IPurchaseResponsesManager _aipResponse;

        public Buy (ICoroutineHost coroutineHost,
            IUIManager uiManager,
            ILog log,
            IMUser user,
            Net.IServerFacade serverFacade,
            utils.TSounds tSounds,
            Purchases.IPurchasesManager aipManager,
            Payments.IPurchaseResponsesManager aipResponse) {

            _coroutineHost = coroutineHost;
            _uiManager = uiManager;
            _log = log;
            _user = user;
            _serverFacade = serverFacade;
            _tSounds = tSounds;
            _aipManager = aipManager;
            _aipResponse = aipResponse;
        }

        /// <summary>
        /// Returns immediately; the outcome arrives only through the success and canceled
        /// callbacks.
        /// </summary>
        public void item(itemsLib.ItemData needItemData, Action success = null, Action canceled = null, bool buyInLevel = false, bool premium = false) {
            _coroutineHost.StartCoroutine(processBuy(needItemData, success, canceled, buyInLevel, premium));
        }

        private IEnumerator processBuy(itemsLib.ItemData needItemData, Action success, Action canceled, bool buyInLevel, bool premium) {
            Kitchen.BuyItemModel.Result popupResult = null;
            // The callback stores the window's result in popupResult, which the switch below reads
            // after this yield; NOT_ENOUGH_MONEY is handled inside the callback by starting the
            // bank flow.
            yield return _uiManager.showWindow(typeof(Kitchen.BuyItemWindow), -1, (sender, result) => {
                    popupResult = result as Kitchen.BuyItemModel.Result;
                    if(popupResult != null && popupResult.type == "NOT_ENOUGH_MONEY") {
                        _coroutineHost.StartCoroutine(
                            processBuyItem(
                                needItemData,
                                success,
                                canceled,
                                false,
                                buyInLevel,
                                premium
                                )
                        );
                    }
                }).setData(needItemData, buyInLevel, premium);

            // A null result counts as RESULT_CANCEL; NOT_ENOUGH_MONEY and other types match no
            // case, so neither success nor canceled is called for them.
            var type = popupResult != null ? popupResult.type : "RESULT_CANCEL";
            switch (type) {
                case "RESULT_CANCEL":
                    if (canceled != null) canceled();
                    break;
                case "BUY":
                // Both confirmations share the same server purchase path.
                case "BUY_PREMIUM":
                    yield return _coroutineHost.StartCoroutine(
                        processSuccessBuyItem(
                                needItemData,
                                success,
                                canceled,
                                buyInLevel:buyInLevel
                            )
                    );
                    break;
                case "ASK":
                    yield return _coroutineHost.StartCoroutine(
                        processAskItem(needItemData, success, canceled)
                    );
                    break;
            }
        }

        /// <summary>
        /// Only opens the bank after the online check, passing whether the item's gold price is
        /// positive; success and canceled are not called here.
        /// </summary>
        private IEnumerator processBuyItem(itemsLib.ItemData needItemData, Action success, Action canceled, bool useItem = false, bool buyInLevel = false, bool premium = false) {
            OnlineChecker.checkOnline(() => {
                Kitchen.BankModel.show(needItemData.gold > 0, _uiManager, serverFacade:_serverFacade);
            });

            yield return null;
        }

        private IEnumerator processAskItem(itemsLib.ItemData needItemData, Action success, Action canceled) {
            // Friends are read from the global game instance's user rather than from the injected
            // _user.
            bool hasFriends = app.Game.instance.user.appFriends.Count > 0;
            if(hasFriends){
                _uiManager.showWindow(typeof(Kitchen.TAllFriendsListWindow), -1, (sender, result) => {
                    var popupResult = (Kitchen.TAllFriendsListModel.Result)result;
                    // Both asking and cancelling in the friends list report through canceled;
                    // success is not called on this path.
                    switch (popupResult.type) {
                    case "RESULT_ASK":
                    case "RESULT_CANCEL":
                        if (canceled != null) canceled();
                        break;
                    }
                }).setData(needItemData.friendsRequestType, needItemData.id.ToString());
            } else {
                // With no friends, an invite window opens and no callback is raised.
                _uiManager.showWindow(typeof(Kitchen.FbInviteFriendsWindow), -1, null);
            }

            yield return null;
        }

        private IEnumerator processSuccessBuyItem(itemsLib.ItemData needItemData, Action success, Action canceled, bool useItem = false, bool buyInLevel = false) {
            // The server callback sets completed, and the loop below polls it once per frame, so
            // local state changes only after the reply arrives.
            bool completed = false;
            _serverFacade.itemsBuy((res)=>{
                completed = true;
            }, null, needItemData.id.ToString(), useItem);
            while(!completed)yield return null;
            // Local bookkeeping runs after the reply whatever the response contains, followed by
            // success.
            itemBuyComplete(needItemData, buyInLevel);
            if(success != null)success();
        }

        private void itemBuyComplete(itemsLib.ItemData needItemData, bool buyInLevel){
            var item = app.Game.instance.user.items.find(needItemData.id);
            // An owned item reference just gains count; otherwise the id decides what is credited,
            // and only the one listed id is recognised, adding to starKeys.
            if (needItemData.item != null) {
                needItemData.item.count += needItemData.count;
            } else {
                switch (needItemData.id.ToString()) {
                    case "30900":
                        _user.starKeys += needItemData.count;
                        analytics.DevToDevController.instance.inAppPurchase("keys", "keys", needItemData.count, new Dictionary<string, int>(){
                            {"money", needItemData.money}
                        });
                        break;
                    default:
                        _log.logErrorFormat("unknown item bought: {0}", needItemData.id);
                        break;
                }
            }
            // Money is charged when it is positive; gold is charged only when there is no positive
            // money price and gold is not negative, so a zero gold price still records analytics.
            // Example: money 0 and gold 5 take the gold branch and subtract 5 from _user.gold.
            if (needItemData.money > 0) {
                if(buyInLevel){
                    // buyInLevel adds to the per-level spend tally only for money purchases.
                    _user.spentMoneyByLevel += needItemData.money;
                }

                _user.money -= needItemData.money;

                analytics.DevToDevController.instance.inAppPurchase(app.Game.instance.getText("ITEMS_PROD_ID_" + needItemData.id), item.isTechnic ? "technic" : "booster", needItemData.count, new Dictionary<string, int>(){
                    {"money", needItemData.money}
                });
            }else if(needItemData.gold >= 0){
                _user.gold -= needItemData.gold;

                analytics.DevToDevController.instance.inAppPurchase(app.Game.instance.getText("ITEMS_PROD_ID_" + needItemData.id), item.isTechnic ? "technic" : "booster", needItemData.count, new Dictionary<string, int>(){
                    {"gold", needItemData.gold}
                });
            }

            _tSounds.PlaySound(sound.SoundConstants.BUY);
        }
    }
}
