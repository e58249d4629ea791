/*
 * Model for the rate-us window. It either closes itself through the UI manager or records that the
 * player chose to rate and opens the store page.
 */
using Engine;
using Server;
using System;
using UnityEngine;

namespace Kitchen
{
    public class RateUSModel : IRateUSModel
    {
        private readonly IUIManager _uiManager;

        public RateUSModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        /// <summary>
        /// Same PlayerPrefs key that RateUSPopup reads; any non-zero value there stops further
        /// rate-us prompts.
        /// </summary>
        private const string RATEUS_FLAG = "rateus";

        public Action<string, object, object> OnChanged { get; set; }

        public void close()
        {
            _uiManager.closeWindow(this);
        }

        public void SetPlayerRateUS()
        {
            PlayerPrefsModifyHelper.SetInt(RATEUS_FLAG, 1);
            // The store page is the store prefix followed by this app's bundle id.
            Application.OpenURL(AppConstants.STORE_PREFFIX + AppConstants.BUNDLE_ID);
        }

        public void init()
        {
        }

        public void destroy()
        {
        }
    }
}
