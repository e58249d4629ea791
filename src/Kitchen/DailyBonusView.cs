/*
 * Shows the daily bonus days and buttons, and sends the share checkbox state with the receive
 * press.
 */
using System.Collections.Generic;
using Engine;
using Social;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
	public class DailyBonusView:MonoBehaviour, IWindowView
	{
		[Inject]
		private ILog _log;

		[Inject]
		private readonly ISocialManager _social;

		[SerializeField]
		private List<DailyBonusItemView> _dayItems;

		[SerializeField]
		private Transform _conteinerDays;

        [SerializeField]
        private Toggle _checkBox;

		private DailyBonusPresenter _presenter;

		public GameObject getGameObject()
		{
			return this.gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (DailyBonusPresenter)presenter;
		}

		public void initDaysPanel(List<DailyBonusItemData> days, LitJson.JsonData dailyBonusData)
		{
            _checkBox.isOn = false;
            // The share checkbox starts unchecked and appears only for a logged-in social user.
            _checkBox.gameObject.SetActive(_social.isLoggedIn);

            // Each day view gets the item at its index plus the current day from d, so days must
            // have at least as many entries as there are day views.
            for (int i = 0; i < _dayItems.Count; i++)
            {
	            _dayItems[i].setData(days[i], (int)dailyBonusData["d"]);
            }
		}

        public void receivePressed()
        {
	        _presenter.receivePressed(_checkBox.isOn);
        }

		public void closePressed()
		{
			_presenter.closePressed();
		}
	}
}
