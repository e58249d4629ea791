/*
 * Shows a countdown on the update-warning window. init stores the presenter, and Start then reads
 * the starting seconds from the presenter's model, so init must run first. A one-second timer
 * redraws the text and counts down, and at zero it tells the presenter time is over. Close and
 * next forward to the presenter.
 */
using Engine;
using Engine.Time;
using utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
	public class TWarningUpdateView : MonoBehaviour, IWindowView
	{
		public Text timerTextField;
		private WarningUpdatePresenter _presenter;
		private WarningUpdateModel _model;
		private long _seconds;
		private Timer _timer;

		[Inject] private ITimersManager _timersManager;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (WarningUpdatePresenter) presenter;
		}

		private void Start()
		{
			_model = (WarningUpdateModel) _presenter.model;
			_seconds = _model.seconds;
			timerTextField.text = mwUtils.SecToTime(_seconds);

			_timer = _timersManager.createTimer(1000);
			_timer.onTimer += timerTicHandler;
			_timer.start();
		}

		private void timerTicHandler(TimerEvent type)
		{
			timerTextField.text = mwUtils.SecToTime(_seconds);
			// Each tick shows the value before decrementing, so a start of 3 displays 3, 3, 2, 1,
			// 0, and timeOver fires on the fourth tick.
			if (_seconds <= 0)
			{
				if (_timer != null)
				{
					_presenter.timeOver();	
					_timer.stop();
					_timer.onTimer -= timerTicHandler;
				}	
			}
			else
			{
				_seconds--;
			}
		}

		public void closePressed()
		{
			_presenter.close();
		}

		public void nextButton()
		{
			_presenter.nextPressed();
		}
		
		public void OnDestroy()
		{
			if (_timer != null)
			{
				_timer.stop();
				_timer.onTimer -= timerTicHandler;
			}	
		}
	}
}
