/*
 * In init the share toggle is shown and switched on only when the user is logged in to the social
 * network. Both buttons pass the toggle's state to the presenter, so a logged-out user always
 * sends false.
 */
using Engine;
using itemsLib;
using Social;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
	public class TutorialCompleteView : MonoBehaviour, IWindowView
	{
		public Toggle shareToggle;

		private TutorialCompletePresenter _presenter;

		[Inject] private ILog _log;
		[Inject] private ISocialManager _social;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (TutorialCompletePresenter) presenter;
			shareToggle.gameObject.SetActive(_social.isLoggedIn);
			shareToggle.isOn = _social.isLoggedIn;
		}

		public void closePressed()
		{
			_presenter.closePressed(shareToggle.isOn);
		}

		public void retryPressed()
		{
			_log.logFormat("[TutorialCompleteView] Кнопка Переиграть");
			_presenter.retryPressed(shareToggle.isOn);
		}
	}
}
