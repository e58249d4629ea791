/*
 * Unity view for the platter tutorial that forwards its close button to the presenter.
 */
using UnityEngine;
using Engine;

namespace Kitchen
{
    public class PlatterTutorialWindowView : MonoBehaviour, IWindowView
    {
        private PlatterTutorialWindowPresenter _presenter;

        public GameObject getGameObject() 
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // The as-cast gives null rather than throwing when the presenter is of another type.
            _presenter = presenter as PlatterTutorialWindowPresenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
