using Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
	/// <summary>
	/// View of the ended tournament's results: the players' list with the current player in it,
	/// the tournament info button and the close button.
	/// </summary>
	public class ResultTourneyView : MonoBehaviour, IWindowView
	{
		[SerializeField] private PlayersList _playersList;
		[SerializeField] private ScrollRect _scroll;
		[SerializeField] private Button _infoButton;
		[SerializeField] private Button _closeButton;

		private ResultTourneyPresenter _presenter;

		private void Start()
		{
			_infoButton.onClick.AddListener(() => _presenter.openInfoWin());
			_closeButton.onClick.AddListener(() => _presenter.closePressed());
			_playersList.init(((ResultTourneyModel) _presenter.model).playersWithServerData(), _scroll);
		}

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (ResultTourneyPresenter) presenter;
		}
	}
}
