/*
 * Unity view for the connection-error window that forwards its close button to the presenter;
 * init's argument must be a NoConnectionPresenter.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;


namespace Kitchen
{
	public class NoConnectionView : MonoBehaviour, IWindowView
	{
		private NoConnectionPresenter _presenter;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (NoConnectionPresenter)presenter;
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}
	}
}
