/*
 * Message box model that reports a purchase outcome. setData chooses the localized title, text and
 * button label. When the box closes, the game resumes unless a pause window is still open.
 */
using Models;
using System;
using Engine;
using Engine.Localization;
using app;
using kitchenLib;

namespace Kitchen
{
    public class PurchaseResultModel : IMessageBoxModel
    {
        private readonly IUIManager _uiManager;
        private readonly ILocalization _localization;

        public PurchaseResultModel(IUIManager uiManager, ILocalization localization)
        {
            _uiManager = uiManager;
            _localization = localization;
        }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
        }

        public void close(bool isCanceled)
        {
            // The close result passed to the UI manager is "cancel" or "ok".
            _uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");

            // If a PauseWindow is still open, the game stays paused and that window's own destroy
            // later unpauses it; otherwise the kitchen, when present, and Game are both unpaused.
            if (_uiManager.findWindow(typeof(PauseWindow)) != null)
            {
                return;
            }

            if (TKitchen.instance != null)
            {
                TKitchen.instance.paused = false;
            }

            Game.instance.paused = false;
        }

        public string title { get; private set; }
        public string text { get; private set; }
        public string closeButtonText { get; private set; }
        public bool isSuccess { get; private set; }

        public bool disableClose { get; set; }

        /// <summary>
        /// Each text comes from one of two localization keys chosen by isSuccess; for example false
        /// gives PURCHASE_FAIL_TITLE, PURCHASE_FAIL_MESSAGE and OKEY.
        /// </summary>
        public void setData(bool isSuccess)
        {
            this.isSuccess = isSuccess;

            title = _localization[isSuccess ? "PURCHASE_SUCCESS_TITLE" : "PURCHASE_FAIL_TITLE"];
            text = _localization[isSuccess ? "PURCHASE_SUCCESS_MESSAGE" : "PURCHASE_FAIL_MESSAGE"];
            closeButtonText = _localization[isSuccess ? "NEXT" : "OKEY"];
        }

        
        public void destroy()
        {
        }
    }
}
