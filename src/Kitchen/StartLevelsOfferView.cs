/*
 * View for the start-level offer. initOfferData looks up the offer by id, keeps the purchase id
 * for buyPressed and shows the price and the remaining time of TStartOffer. While time remains, a
 * one-second timer refreshes the countdown and stops itself at 0. With no time left, the view
 * requests the offer from the server, and the response updates the user and the top panel and then
 * starts the same timer.
 */
using System.Xml;
using app;
using Engine;
using LitJson;
using Engine.Time;
using Net;
using Purchases;
using sound;
using ui;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Xmls;
using Zenject;

namespace Kitchen {
	public class StartLevelsOfferView : MonoBehaviour, IWindowView {
		#region DI

		[Inject] private ILog _log;
		[Inject] private ITimersManager _timersManager;
		[Inject] private readonly IServerFacade _serverFacade;
		[Inject] private readonly TSounds _tSounds;
		[Inject] private readonly IPurchasesManager _purchasesManager;
		[Inject] private readonly OffersXmlWrapper _offersXml;

		#endregion

		[SerializeField] private Text _time;
		[SerializeField] private Text _price;
		[SerializeField] private Button _buyEnergy;

		private Timer _timer;
		private string _purchaseId;
		private IStartLevelsOfferPresenter _presenter;

		#region interface impl
		
		public void initOfferData(XmlNode value) {
			var offer = _offersXml.getOffer(value.attrAsString("id"));
			_purchaseId = value.attrAsString("purchase_id");
			_price.text = _purchasesManager.GetProductPrice(value, offer.attrAsString("price"));
			_time.text = (TStartOffer.activeTime > 0) ? TStartOffer.activeTime.SecToTime() : 0d.SecToTime();
			if (TStartOffer.activeTime > 0) {
				// The previous timer is ended first so that two timers never update the label at
				// once.
				terminateTimer ();
				_timer = _timersManager.createTimer (1000);
				_timer.onTimer += timerTicHandler;
				_timer.start ();
			} else {
				_serverFacade.initOffer(update, null, "1004");
			}
		}

		/// <summary>
		/// Server callback: applies the returned JSON to the user, refreshes the top panel's offer
		/// and restarts the countdown.
		/// </summary>
		private void update(object e) {
			StartLevelsOfferModel.unavailableAfterBuying = false;
			Game.instance.user.update (e as JsonData);
			TUpPanel.instance.startOffer();
			_time.text = (TStartOffer.activeTime > 0) ? TStartOffer.activeTime.SecToTime() : 0d.SecToTime();
			terminateTimer ();
			_timer = _timersManager.createTimer (1000);
			_timer.onTimer += timerTicHandler;
			_timer.start ();
		}

		private void timerTicHandler(TimerEvent type) {
			_time.text = (TStartOffer.activeTime > 0) ? TStartOffer.activeTime.SecToTime() : 0d.SecToTime();
			if (TStartOffer.activeTime <= 0) {
				terminateTimer ();
			}
		}

		public GameObject getGameObject() {
			return gameObject;
		}

		public void init(IWindowPresenter presenter) {
			_presenter = (IStartLevelsOfferPresenter) presenter;
		}

		#endregion

		public void closePressed() {
			_presenter.closePressed();
		}

		public void buyPressed() {
			_presenter.buyPressed (_purchaseId);
			_tSounds.PlaySound(SoundConstants.MONEY_PICKUP);
		}

		public void OnDestroy() {
			terminateTimer();
		}

		/// <summary>
		/// Safe to call repeatedly: it does nothing once the timer is null, and it unhooks the
		/// handler before dropping the timer.
		/// </summary>
		private void terminateTimer() {
			if (_timer != null) {
				_timer.stop();
				_timer.onTimer -= timerTicHandler;
				_timer = null;
			}
		}

	}
}
