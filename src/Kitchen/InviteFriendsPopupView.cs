/*
 * View for the invite friends popup whose buttons call the presenter's receivePressed and
 * closePressed. init must run before either is pressed, since it sets the presenter.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
    public class InviteFriendsPopupView : MonoBehaviour, IWindowView
    {   
        private InviteFriendsPopupPresenter _presenter;
        
        [SerializeField] private Text plusText;
        
        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(Engine.IWindowPresenter presenter)
        {
            _presenter = (InviteFriendsPopupPresenter) presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
        
        public void receivePressed()
        {
            _presenter.receivePressed();
        }
    }
}
