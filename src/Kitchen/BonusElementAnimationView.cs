/*
 * View for the bonus animation window. init starts a coroutine that plays a fanfare, waits two
 * seconds and then hides; a panel click stops that coroutine and hides at once. Hiding resets the
 * static boosterId and calls the presenter's finished, which closes the window.
 */
using System.Collections;
using app;
using externalLib;
using LitJson;
using sound;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;
using Engine;

namespace Kitchen
{
    public class BonusElementAnimationView : MonoBehaviour, IWindowView
    {
        [Inject]
        public ILibrary library;
        [Inject] private readonly TSounds _tSounds;

        [SerializeField] private Text _panelLabel;

        /// <summary>
        /// Written by BonusElementAnimationModel.setData and reset to 0 when the view hides.
        /// </summary>
        public static int boosterId = 0;
        private Coroutine delayCoroutine;
        private IBonusElementAnimationPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IBonusElementAnimationPresenter)presenter;
            delayCoroutine = StartCoroutine(delayedFinish());
        }
        public void setPanelLabel(string label)
        {
            _panelLabel.text = label;
        }

        public void onPanelClick()
        {
            // Stopping the delay first keeps hide from running a second time after the click.
            if (delayCoroutine != null) { StopCoroutine(delayCoroutine); }
            
            hide();
        }

        IEnumerator delayedFinish()
        {
            _tSounds.PlaySound(SoundConstants.FANFARE_HAPPY);
            yield return new WaitForSeconds(2f);
            hide();
        }

        private void hide()
        {
            boosterId = 0;
            _presenter.finished();
        }
    }
}
