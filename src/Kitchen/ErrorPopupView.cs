/*
 * Error popup view that passes close presses to the presenter it receives in init, so init must
 * run before closePressed.
 */
using Engine;
using UnityEngine;

namespace Kitchen {
    public class ErrorPopupView : MonoBehaviour, IWindowView {
        private IErrorPopupPresenter _presenter;

        public GameObject getGameObject(){
            return gameObject;
        }

        public void init(IWindowPresenter presenter){
            _presenter = (IErrorPopupPresenter)presenter;
        }

        public void closePressed(){
            _presenter.closePressed();
        }
    }
}
