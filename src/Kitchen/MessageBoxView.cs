/*
 * Unity component whose button handlers forward to the presenter set in init, so init must run
 * before any press.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class MessageBoxView : MonoBehaviour, IWindowView
    {
        private IMessageBoxPresenter _presenter;

        #region IWindowView

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // The cast throws if the presenter is not an IMessageBoxPresenter.
            _presenter = (IMessageBoxPresenter) presenter;
        }

        #endregion IWindowView

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void nextPressed()
        {
            _presenter.nextPressed();
        }
    }
}
