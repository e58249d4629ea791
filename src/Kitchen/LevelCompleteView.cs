/*
 * Level-complete popup view that plays its animation and then closes itself. Awake finds the child
 * animator, and Start picks the animation variant by the active language and starts a five-second
 * countdown that then asks the presenter to close.
 */
using System.Collections;
using System.Collections.Generic;
using Engine;
using Engine.Bindings;
using Engine.Localization;
using app;
using kitchenLib;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Image = UnityEngine.UI.Image;
using Xml = utils.XmlDataAdapter;

namespace Kitchen
{
    public class LevelCompleteView : MonoBehaviour, IWindowView
    {
        Animator _animator;
        private LevelCompletePresenter _presenter;

        [Inject]
        private ILog _log;

        [Inject]
        private ILanguageSource _languageSource;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init( IWindowPresenter presenter ) {
			_presenter = (LevelCompletePresenter)presenter;
		}

        void Awake()
        {
            _animator = GetComponentInChildren<Animator>();
        }

        void Start()
        {
            StartCoroutine(startCountdown(5f));
            // The flag is true only when the active language is exactly "ru".
            _animator.SetBool("isAnimationRus", _languageSource.activeLanguage == "ru");
        }

        public IEnumerator startCountdown(float delay = 5f)
        {
            // WaitForSeconds counts scaled time, and the coroutine stops if this object is
            // disabled or destroyed first.
            yield return new WaitForSeconds(delay);
            _presenter.close();
        }
    }
}
