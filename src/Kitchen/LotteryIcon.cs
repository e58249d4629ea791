/*
 * On-screen lottery icon kept as a static singleton. Awake hides it and registers the instance,
 * and LotteryModel calls initialize to show it once and attach its timer. free hides it again,
 * resets the lottery data and lets initialize run anew.
 */
using Engine;
using Engine.Bindings;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Xml = utils.XmlDataAdapter;
using Zenject;

namespace Kitchen
{
    public class LotteryIcon : MonoBehaviour
    {
		[Inject]
		private readonly IUIManager _uiManager;

		[SerializeField]
		private Text _timer;
        
		[SerializeField]
		private GameObject _icon;

		public static LotteryIcon instance;

		private bool _alredyCreate;

		private void Awake()
		{
			_icon.gameObject.SetActive(false);
			_timer.gameObject.SetActive(false);
			instance = this;
		}

		private void OnDestroy()
		{
			instance = null;
		}

		public void initialize()
		{
			// Nothing happens until TUpPanel.instance exists, and the flag keeps repeated calls
			// from registering the timer twice.
			if (!_alredyCreate && TUpPanel.instance != null)
			{
				_alredyCreate = true;
				_icon.gameObject.SetActive(true);
				_timer.gameObject.SetActive(true);
				app.Game.instance.user.lotteryModel.timerHelper.addData(TimeHelperType.LotteryIconHelper, _timer, destroyWin);
			}
		}

		public void onClick()
		{
			_uiManager.showWindow(typeof(LotteryExchangeWindow));
		}

		public void destroyWin()
		{
			free();
		}

		public void free()
		{
			// Unity's bool conversion makes this false once the static instance is destroyed or
			// cleared.
			if (instance)
			{
				_timer.gameObject.SetActive(false);
				_icon.gameObject.SetActive(false);
				app.Game.instance.user.lotteryModel.resetData();
				_alredyCreate = false;
			}
		}

    }
}
