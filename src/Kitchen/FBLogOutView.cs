/*
 * Logout notice view: init stores the presenter and writes the localized "FBLOGOUT" text, and the
 * close handler forwards the press to the presenter.
 */
using Engine;
using Engine.Localization;
using Zenject;
using UnityEngine.UI;

namespace Kitchen
{
    public class FBLogOutView : UnityEngine.MonoBehaviour, IWindowView
    {
        public Text MessageTxt;

        [Inject]
        private ILocalization _localization;

        private IFBLogOutPresenter _presenter;

        public UnityEngine.GameObject getGameObject()
        {
            return this.gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IFBLogOutPresenter)presenter;
            // The text is set here, so Zenject must have injected _localization before the window
            // calls init.
            MessageTxt.text = (_localization["FBLOGOUT"]);
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
