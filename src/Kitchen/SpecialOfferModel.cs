/*
 * Model for the special-offer window, which has no init or destroy work of its own. Closing it
 * asks the UI manager to close this window with a result string.
 */
using app;
using Engine;
using LitJson;
using System;
using externalLib;
using kitchenLib;
using Models;
using utils;
using Zenject;

namespace Kitchen {
	 public class SpecialOfferModel : ISpecialOfferModel {
	        private readonly IUIManager _uiManager;

            public SpecialOfferModel(IUIManager uiManager, Engine.Localization.ILocalization localization) {
			_uiManager = uiManager;
		    }

            public void init() {}

            public void destroy() {}

            public string error { get; private set; }
            public Action<string, object, object> OnChanged { get; set; }

            public void close(bool isCanceled) {
			// A cancel passes "cancel" and anything else passes "ok".
			_uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");
	        }
        }
}
