/*
 * Unity component for the popup that stores the presenter given to init and forwards closePressed
 * to it. init must run before any button calls closePressed, or the field is still null.
 */
using Engine;
using UnityEngine;
using Zenject;

namespace Kitchen
{
    public class AdOfferWallClosePopupView : MonoBehaviour, IWindowView
    {
        private IAdOfferWallClosePopupPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IAdOfferWallClosePopupPresenter)presenter;
        }

        public void closePressed()
        {
           
            _presenter.closePressed();
        }
    }
}
