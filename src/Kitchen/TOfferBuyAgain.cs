/*
 * Tracks the buy-again offer from the user's offerBuyAgain JSON and shows its countdown. Awake
 * publishes the static instance, hides the object and reads the offer. Status "s" 0 counts the "a"
 * seconds down on a one-second timer and takes the duration from "y"; status 1 takes the duration
 * from "a" and marks the offer active. show stops that wait timer and starts the visible hh:mm:ss
 * countdown, which hides the object when it reaches zero. setBuyAgainState saves the new status
 * into the "next_benefit_offer" preference and the user data, and other views read active and
 * timerString.
 */
using System;
using Engine.Time;
using externalLib;
using LitJson;
using Server;
using Xmls;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using app;
using utils;

namespace Kitchen
{
	public class TOfferBuyAgain : MonoBehaviour
	{
		[Inject] private ITimersManager _timersManager;
		[SerializeField] private Text _timerTF;
		
		public static TOfferBuyAgain instance;
		
		public bool active;
		public double activeAndWait;
		/// <summary>
		/// Holds the latest hh:mm:ss text and stays empty until a countdown starts.
		/// </summary>
		public string timerString = string.Empty;

		private Timer _timer;
		private Timer _timer2;
		private int _hh;
		private int _mm;
		private int _ss;
		private int _idClock;
		private double _duration;
		
		private void Awake()
		{
			instance = this;
			gameObject.SetActive(false);
			initOffer();
		}
		
		public void show()
		{
			gameObject.SetActive(true);			
			stopTimer();
			startTimer(_duration);
			active = true;
		}
		
		public void setBuyAgainState(SpecialOffersWrapper.BenefitOfferStatus status)
		{
			if(status == SpecialOffersWrapper.BenefitOfferStatus.Received)
			{
				if(_timer2 != null)
				{
					_timer2.onTimer -= enterFrame;
					_timer2.stop();				
				}
				hide();
			}
			
			// The status is saved as its integer value under "s", both in the saved preference and
			// in the user's offer data.
			JsonData nextBenefit = Json.ToObject(PlayerPrefsModifyHelper.GetString("next_benefit_offer",string.Empty));
			nextBenefit["s"] = (int) status;
			PlayerPrefsModifyHelper.SetString("next_benefit_offer",nextBenefit.ToJson());
			Game.instance.user.offerBuyAgain = nextBenefit;
		}
		
		private void startTimer(double seconds)
		{
			// Whole seconds are split into parts, so 3725 gives 1 h, 2 min and 5 s;
			// Convert.ToInt32 rounds any fraction to the nearest even number.
			_hh = Convert.ToInt32(seconds) / 60 / 60;
			_mm = (Convert.ToInt32(seconds) - _hh * 3600) / 60;
			_ss = Convert.ToInt32(seconds) - _hh * 3600 - _mm * 60;
			
			if(_timer2 != null) {
				_timer2.onTimer -= enterFrame;
				_timer2.stop();				
			}
			
			// A zero duration starts no countdown, so the object stays shown after show.
			if (_ss == 0 && _mm == 0 && _hh == 0) {
				//ничего не делаем
			} else {
				setTime();
				_timer2 = _timersManager.createTimer(1000, 0);
				_timer2.onTimer += enterFrame;
				_timer2.start();
			}
		}
		
		/// <summary>
		/// Runs once per second: at 00:00:00 it stops the timer and hides; otherwise it borrows
		/// from minutes and hours, so 01:00:00 becomes 00:59:59.
		/// </summary>
		private void enterFrame(TimerEvent timerEvent)
		{
			if(_ss == 0 && _mm == 0 && _hh == 0) {
				if(_timer2!=null){
					_timer2.onTimer -= enterFrame;
					_timer2.stop();					
				}								
				hide();				
			} else {
				_ss--;
				if (_ss < 0) {
					_ss = 59;
					_mm--;
					if (_mm < 0) {
						_mm = 59;
						_hh--;
						if (_hh < 0) {
							_hh = 0;
						}
					}
				}
				setTime();
			}
		}
		
		private void setTime(){
			// Pads each part to two digits, so 5 becomes "05".
			string ss1 = _ss < 10 ? "0" + _ss : _ss.ToString();
			string mm1 = _mm < 10 ? "0" + _mm : _mm.ToString();
			string hh1 = _hh < 10 ? "0" + _hh : _hh.ToString();
			timerString = hh1 + ":" + mm1 + ":" + ss1;
			_timerTF.text = timerString;
		}
		
		public void hide(){
			active = false;
			gameObject.SetActive(false);
		}		
		
		private void initOffer()
		{
			JsonData offerBuyAgain = Game.instance.user.offerBuyAgain;
			if (JsonDataAdapter.hasOwnProperty(offerBuyAgain, "s") && JsonDataAdapter.hasOwnProperty(offerBuyAgain, "a")) {
				// Only statuses 0 and 1 are handled; any other value leaves the duration at 0 and
				// the offer inactive.
				if (Convert.ToInt32(offerBuyAgain["s"].ToString()) == 0) {
					activeAndWait = Convert.ToDouble(offerBuyAgain["a"].ToString());
					if(activeAndWait > 0)
					{
						_timer = _timersManager.createTimer(1000);
						_timer.onTimer += updateTimer;
						_timer.start();
					}
					if (JsonDataAdapter.hasOwnProperty(offerBuyAgain, "y")) {
						_duration = Convert.ToInt32(offerBuyAgain["y"].ToString());
					}
				}
				else if (Convert.ToInt32(offerBuyAgain["s"].ToString()) == 1) {
					_duration = Convert.ToDouble(offerBuyAgain["a"].ToString());
					active = true;
				}
			}
		}
		
		private void updateTimer(TimerEvent timerEvent)
		{
			// Counts down by one each tick, and at zero stopTimer ends the wait.
			activeAndWait--;
			if(activeAndWait <= 0)
			{
				stopTimer();
			}
		}
		
		private void stopTimer()
		{
			activeAndWait = 0;
			if(_timer != null)
			{
				_timer.onTimer -= updateTimer;
				_timer.stop();
			}
		}
		
		private void OnDestroy()
		{
			if(_timer != null)
			{
				_timer.onTimer -= updateTimer;
				_timer.stop();
			}
			if(_timer2 != null)
            {
            	_timer2.onTimer -= enterFrame;
                _timer2.stop();
            }
			instance = null;
		}
	}
}
