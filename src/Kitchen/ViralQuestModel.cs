/*
 * Carries out the viral quest window's actions: claiming a reward from the server, posting to a
 * social wall, logging in and inviting friends. Callbacks from callers are kept in fields and
 * called once the matching server reply arrives, then cleared, so a second request before the
 * reply replaces the first callback. A successful claim adds the returned money to both the game
 * user and the local server user, updates the stored "vq" record, hides the down panel's viral
 * button and closes the window with "ok". A finished wall post is reported to the server whatever
 * its outcome.
 */
using System;
using Zenject;
using Engine;
using Engine.Localization;
using Server;
using Social;
using app;
using utils;

namespace Kitchen
{
    public class ViralQuestModel : IViralQuestModel, IWindowModel, IObservable
    {
        [Inject]
        private readonly Net.IServerFacade _serverFacade;
        [Inject]
        private readonly ISocialManager _socManager;
        [Inject]
        private readonly FlashVars _flashVars;
        [Inject]
        private ILog _log;

        /// <summary>
        /// Used only by close to close this window through the UI manager.
        /// </summary>
        private readonly IUIManager _uiManager;

        public ViralQuestModel(IUIManager uiManager, ILocalization localization)
        {
            _uiManager = uiManager;
        }

        /// <summary>
        /// Pending callbacks; each is nulled after its single call, so a repeated server reply does
        /// not call it again.
        /// </summary>
        private Action<bool> _rewardCallbackAction;
        private Action _tellAboutCallbackAction;

        public string error { get; private set; }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
        }

        public void destroy()
        {
        }

        /// <summary>
        /// The reply is handled in CompleteHandler, which reads this stored callback.
        /// </summary>
        public void claimReward(Action<bool> callback)
        {
            _rewardCallbackAction = callback;
            _serverFacade.viralComplete(CompleteHandler, null);
        }

        public void tellAboutGame(Action callback)
        {
            _tellAboutCallbackAction = callback;
            var postData = new WallPostData
            {
                link = _flashVars.getVar(FlashVars.STAT_URL, null) + Game.instance.getText("VIRALITY_HTML_URL_MOBILE"),
                linkDescription = Game.instance.getText("PROMO_NOTIFICATION"),
                linkCaption = Game.instance.getText("PROMO_NOTIFICATION")
            };
            // wallPostComplete runs once the social network finishes the post; its bool argument
            // is not read.
            _socManager.socialNetwork.wallPost(postData, wallPostComplete);
        }

        void wallPostComplete(bool obj)
        {
            var id = 1;
            _serverFacade.viralPost(
                (value) =>
                {
                    // The server reply value is ignored; the callback only signals that the post
                    // was reported.
                    if (_tellAboutCallbackAction != null)
                    {
                        _tellAboutCallbackAction();
                        _tellAboutCallbackAction = null;
                    }
                }, null, id);

            var data = (LitJson.JsonData)LocalDataManager.getDataByKey("", "vq");
            // Only overwrites "w" when the stored record already has that key, then gives the same
            // record object to the user.
            if (data.hasOwnProperty("w"))
                data["w"] = 1;
            app.Game.instance.user.viralQuestInfo = data;

            var viralQuest = new SViralQuestLocation();
            viralQuest.postOnWall(1);
        }

        /// <summary>
        /// Does nothing unless the result carries r.money; on any other reply the reward callback
        /// is called with false and the window stays open.
        /// </summary>
        void CompleteHandler(object result)
        {
            var res = (LitJson.JsonData)result;
            if (
                res != null &&
                res.hasOwnProperty("r") &&
                res["r"] != null &&
                res["r"].hasOwnProperty("money")
                )
            {
                // Parses the money text, for example "50" adds 50 to both users; text that is not
                // an integer makes int.Parse throw a FormatException.
                var money = int.Parse(res["r"]["money"].ToString());
                app.Game.instance.user.money += money;
                LocalServer.instance.user.addMoney(money);
                // The caller hears of success before the record is saved and the window closes.
                if (_rewardCallbackAction != null)
                {
                    _rewardCallbackAction(true);
                    _rewardCallbackAction = null;
                }
                var data = (LitJson.JsonData)LocalDataManager.getDataByKey("", "vq");
                // "s" is only set when present; the record is then wrapped under the "vq" key for
                // asyncDataUpdate.
                if (data.hasOwnProperty("s"))
                    data["s"] = 2;
                var vqData = new System.Collections.Generic.Dictionary<string, object>();
                vqData.Add("vq", data);
                LocalDataManager.asyncDataUpdate("", "vq", vqData);
                app.Game.instance.user.viralQuestInfo = data;
                ui.TDownPanelView.instance.setViralButtonStatus(false);
                close(false);
            }
            else if (_rewardCallbackAction != null)
            {
                _rewardCallbackAction(false);
                _rewardCallbackAction = null;
            }
        }


        public void close(bool isCanceled)
        {
            // false gives the result "ok", true gives "cancel".
            _uiManager.closeWindow(this, (isCanceled) ? "cancel" : "ok");
        }

        public void fbLogin(Action<bool> callback)
        {
            _socManager.login(callback);
        }

        public bool isFbConnected { get { return _socManager.isLoggedIn; } }

        public void inviteFriendsPressed()
        {
            // The invite result is discarded.
            _socManager.inviteFriend((b) => { });
        }
    }
}
