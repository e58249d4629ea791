using System.Collections;
using app;
using LitJson;
using Net;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace ui
{
	/// <summary>
	/// Energy panel of the top panel: the energy count, the countdown to the next energy point and
	/// the unlimited energy sign. When the countdown runs out the server is asked for the restored
	/// energy.
	/// </summary>
	public class TEnergy : MonoBehaviour
	{
		[Inject]
		private readonly IServerFacade _serverFacade;

		[SerializeField]
		private Text _energyText;

		[SerializeField]
		private Text _timerText;

		[SerializeField]
		private GameObject _unlimited;

		private bool _waitingServer;

		private void Start()
		{
			StartCoroutine(countdown());
		}

		public void update()
		{
			_energyText.text = Game.instance.user.energy.ToString();
			updateTimer();
		}

		public void updateUnlimitedEnergy()
		{
			bool unlimited = Game.instance.user.unlimitedEnergyTime > 0;
			_unlimited.SetActive(unlimited);
			_energyText.gameObject.SetActive(!unlimited);
		}

		private IEnumerator countdown()
		{
			while (true)
			{
				yield return new WaitForSeconds(1f);
				updateTimer();
			}
		}

		/// <summary>
		/// The next point comes energyAddTime seconds after the last energy time; the timer is
		/// hidden at full energy.
		/// </summary>
		private void updateTimer()
		{
			var user = Game.instance.user;
			bool restoring = user.energy < user.maxEnergy && user.energyAddTime > 0;
			_timerText.gameObject.SetActive(restoring);
			if (!restoring)
				return;

			int left = user.energyTime + user.energyAddTime - Game.instance.serverTime;
			_timerText.text = ((double) (left > 0 ? left : 0)).SecToTime();
			if (left <= 0 && !_waitingServer)
			{
				_waitingServer = true;
				_serverFacade.updateProductsTimer(onEnergyUpdated, error => _waitingServer = false);
			}
		}

		private void onEnergyUpdated(object data)
		{
			Game.instance.user.update(data as JsonData);
			_waitingServer = false;
			update();
		}
	}
}
