/*
 * Unity view for the new-equipment window. It forwards the close and shop buttons to the presenter
 * set in init and exposes the injected library that item cells use to load icons.
 */
using UnityEngine;
using UnityEngine.UI;
using Engine;
using Zenject;

namespace Kitchen
{
	public class NewTechnicsView : MonoBehaviour, INewTechnicsView
	{
		public Text itemNames;
		
		[Inject] public app.ILibrary library;
		
		private INewTechnicsPresenter _presenter;

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (INewTechnicsPresenter) presenter;
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}

		public void toShopPressed()
		{
			_presenter.toShopPressed();
		}
	}
}
