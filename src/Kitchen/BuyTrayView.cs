/*
 * Unity view for the tray purchase window; it forwards close and buy presses to the presenter set
 * in init.
 */
using Engine;
using UnityEngine;
using sound;
using utils;
using Zenject;
namespace Kitchen
{
    public class BuyTrayView : MonoBehaviour, IWindowView
    {
        [Inject] private readonly TSounds _tSounds;

        private IBuyTrayPresenter _presenter;
        
        public void initWin()
        {
        }

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IBuyTrayPresenter)presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void buyPressed()
        {
            _presenter.buyPressed();
            // The sound plays on every press, even when the model then finds too little money.
            _tSounds.PlaySound(SoundConstants.BUY, 0, false, 1f);
        }
    }
}
