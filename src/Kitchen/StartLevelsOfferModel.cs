/*
 * Model for the start-level offer window. setData passes the offer XML through OnChanged under
 * "startlevelsOfferData", which the presenter hands to the view. buy starts the purchase and
 * closes the window as "ok" without waiting for the purchase result, while close(true) reports
 * "cancel".
 */
using System;
using System.Xml;
using Engine;
using Engine.Localization;
using LitJson;
using Models;
using Net;
using Purchases;
using UnityEngine;
using Zenject;

namespace Kitchen {
	public class StartLevelsOfferModel : IStartLevelsOfferModel {
		private readonly IUIManager _uiManager;
		private readonly Xmls.PaymentsXmlWrapper _paymentsXml;
		private readonly IPurchasesManager _purchasesManager;
		
		#region IWindowModel impl

		public string error { get; private set; }

		public Action<string, object, object> OnChanged { get; set; }

		#endregion

		/// <summary>
		/// Static flag shared across windows; StartLevelsOfferView clears it when the server
		/// returns offer data.
		/// </summary>
		public static bool unavailableAfterBuying;

		public StartLevelsOfferModel(IUIManager uiManager, ILocalization localization, IPurchasesManager purchasesManager) {
			_uiManager = uiManager;
			_purchasesManager = purchasesManager;
		}

		#region IOfferModel impl

		public void init() {

		}

		public void setData(XmlNode startlevelOfferData) {
			WindowModelHelper.safeCall(OnChanged,"startlevelsOfferData", null, startlevelOfferData);
		}

		public void close(bool isCanceled) {
			_uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");
		}

		#endregion

		public void buy(string purchaseId) {
			_purchasesManager.Buy(purchaseId);
			close(false);
		}

		public void destroy() {
			
		}

	}
}
