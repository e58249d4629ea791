/*
 * Popup view that shows whether the login worked. FBLoginResult fills two text fields with
 * localized strings and turns on the matching icon, and the close handler passes the press to the
 * presenter stored in init.
 */
using Engine;
using Engine.Localization;
using Zenject;
using UnityEngine.UI;

namespace Kitchen
{
    public class FBConnectDiscconectView : UnityEngine.MonoBehaviour, IWindowView
    {
        public Text MessageT1;
        public Text MessageT2;

        public Image Success;
        public Image NotSuccess;

        /// <summary>
        /// Zenject fills this field by reflection, so it has a value only once the object has been
        /// injected, which must happen before FBLoginResult reads it.
        /// </summary>
        [Inject]
        private ILocalization _localization;

        private IFBConnectDiscconectPresenter _presenter;

        public UnityEngine.GameObject getGameObject()
        {
            return this.gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IFBConnectDiscconectPresenter)presenter;
        }

        public void FBLoginResult(bool loginSuccess)
        {
            // Each branch enables only its own icon; the other image keeps whatever enabled state
            // it already had.
            if (loginSuccess)
            {

                MessageT1.text = (_localization["SUCCESSFUL"]);
                MessageT2.text = (_localization["FBLOGIN_SUC"]);
                Success.enabled = true;
            }
            else
            {
                MessageT1.text = (_localization["ERROR"]);
                MessageT2.text = (_localization["FBLOGIN_NOTSUC"]);
                NotSuccess.enabled = true;
            }
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
