/*
 * Shows the points once on Start and refreshes the time left every second.
 */
using System.Collections;
using Engine;
using UnityEngine;
using UnityEngine.UI;
using utils;

namespace Kitchen
{
	/// <summary>
	/// View for the tournament info: the countdown to the tournament's end and the player's
	/// points.
	/// </summary>
	public class TournamentInfoView : MonoBehaviour, IWindowView
	{
		[SerializeField] private Text _timeLeft;
		[SerializeField] private Text _points;
		[SerializeField] private Button _closeButton;

		private TournamentInfoPresenter _presenter;

		private void Start()
		{
			_closeButton.onClick.AddListener(() => _presenter.closePressed());
			_points.text = _presenter.model.points.ToString();
			StartCoroutine(countdown());
		}

		/// <summary>
		/// The loop never ends by itself; it stops when this object is disabled or destroyed, so
		/// the text keeps counting down while the window is open and holds at zero once timeLeft
		/// reaches 0.
		/// </summary>
		private IEnumerator countdown()
		{
			while (true)
			{
				_timeLeft.text = _presenter.model.timeLeft.SecToTime();
				yield return new WaitForSeconds(1f);
			}
		}

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (TournamentInfoPresenter) presenter;
		}
	}
}
