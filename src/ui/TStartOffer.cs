using System;
using System.Collections;
using app;
using Engine;
using Kitchen;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace ui
{
	/// <summary>
	/// Offer button of the top panel with the time left of the offer it shows: the start-level
	/// offer (1004) or a one-time beginner offer (1008, 1015, 1016). It hides itself when the
	/// offer's time is over.
	/// </summary>
	public class TStartOffer : MonoBehaviour
	{
		[Inject]
		private readonly IUIManager _uiManager;

		[Inject]
		private readonly Xmls.PaymentsXmlWrapper _paymentsXml;

		[SerializeField]
		private Button _button;

		[SerializeField]
		private Text _timer;

		public static TStartOffer instance;

		private static string _offerKey;

		/// <summary>
		/// Seconds left of the shown offer's active action; 0 or less when there is none.
		/// </summary>
		public static double activeTime
		{
			get
			{
				JsonData actions = Game.instance.user.activeActionsList;
				if (_offerKey == null || actions == null || !JsonDataAdapter.hasOwnProperty(actions, _offerKey))
					return 0;
				return (int) actions[_offerKey]["time"] - Game.instance.serverTime;
			}
		}

		private void Awake()
		{
			instance = this;
			_button.onClick.AddListener(onClick);
		}

		private void OnDestroy()
		{
			instance = null;
		}

		public void initStartOffer(string key)
		{
			_offerKey = key;
			gameObject.SetActive(true);
			StopAllCoroutines();
			StartCoroutine(countdown());
		}

		public void hide()
		{
			gameObject.SetActive(false);
		}

		private IEnumerator countdown()
		{
			while (activeTime > 0)
			{
				_timer.text = activeTime.SecToTime();
				yield return new WaitForSeconds(1f);
			}
			hide();
		}

		private void onClick()
		{
			switch (_offerKey)
			{
				case "1004":
					_uiManager.showWindow(typeof(TOfferForStartLvl)).setData(_paymentsXml.getOfferById("1004"));
					break;
				case "1008":
					_uiManager.showWindow(typeof(TOfferBeginnersKit));
					break;
				default:
					_uiManager.showWindow(typeof(TOfferBeginnerSuper));
					break;
			}
		}
	}
}
