using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
	/// <summary>
	/// View for the opened blockpost: close, next, and the share choice that goes with next.
	/// </summary>
	public class OpenBlockpostView : MonoBehaviour, IWindowView
	{
		[SerializeField] private Button _closeButton;
		[SerializeField] private Button _nextButton;
		[SerializeField] private Toggle _share;

		private IOpenBlockpostPresenter _presenter;

		private void Start()
		{
			_closeButton.onClick.AddListener(closePressed);
			_nextButton.onClick.AddListener(nextPressed);
		}

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (IOpenBlockpostPresenter) presenter;
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}

		public void nextPressed()
		{
			_presenter.nextPressed(_share.isOn);
		}
	}
}
