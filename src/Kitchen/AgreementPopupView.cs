/*
 * Unity component behind the agreement popup. Its close, privacy and terms handlers each forward
 * to the presenter stored by init, which must run before any of them.
 */
using Engine;
using UnityEngine;
using Zenject;

namespace Kitchen
{
    public class AgreementPopupView : MonoBehaviour, IWindowView
    {
        private IAgreementPopupPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IAgreementPopupPresenter)presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void privacyPressed()
        {
            _presenter.privacyPressed();
        }

        public void termsPressed()
        {
            _presenter.termsPressed();
        }

    }
}
