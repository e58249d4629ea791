/*
 * Unity view for the rate-us window with two buttons: one only closes, the other first records the
 * rating choice and then closes.
 */
using UnityEngine;
using Engine;

namespace Kitchen
{
    public class RateUSView : MonoBehaviour, IWindowView
    {
        private IRateUSPresenter _presenter;

        public GameObject getGameObject() 
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // A direct cast, so a presenter that is not an IRateUSPresenter throws here.
            _presenter = (IRateUSPresenter) presenter; 
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void closeForever()
        {
            _presenter.SetPlayerRateUS();
            _presenter.closePressed();
        }
    }
}
