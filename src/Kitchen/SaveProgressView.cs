/*
 * Unity view for the save-progress window. It forwards its close and connect buttons to the
 * presenter. initWindow shows or hides the reward block and picks one of two descriptions.
 */
using Models;
using UnityEngine;
using Engine;
using UnityEngine.UI;
using utils;
using Zenject;
using app;

namespace Kitchen
{
    public class SaveProgressView : MonoBehaviour, IWindowView
    {
        [Inject] private ILog _log;

        [SerializeField] private GameObject _rewardGameObject;
        [SerializeField] private Image _rewardIcon;
        [SerializeField] private Text _rewardCount;

        [SerializeField] private Text _connectBtnText;
        
        
        public GameObject DescText_GO;
        public GameObject DescTextAfterFirstFB_GO;

        private ISaveProgressPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (ISaveProgressPresenter) presenter;
        }

        /// <summary>
        /// The layout follows the user's isFbRewardCanBeReceived flag, not data.isRewardReceived.
        /// </summary>
        public void initWindow(SavePanelData data)
        {
            bool isRewardReceived = Game.instance.user.isFbRewardCanBeReceived;
            if (isRewardReceived)
            {
                // When the reward can still be received, its icon and count are shown (count 5
                // becomes "x5") and the button text is left-aligned beside it.
                _rewardIcon.sprite = data.rewardSprite;
                _rewardCount.text = "x" + data.rewardCount;
                _connectBtnText.alignment = TextAnchor.MiddleLeft;
            }
            else
            {
                // Otherwise the reward block is hidden, the text is centered and the description
                // for after the first login is shown.
                _connectBtnText.alignment = TextAnchor.MiddleCenter;
            }

            _rewardGameObject.SetActive(isRewardReceived);

            DescText_GO.SetActive(isRewardReceived);
            DescTextAfterFirstFB_GO.SetActive(!isRewardReceived);
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void connectPressed()
        {
            _presenter.connectPressed();
        }
    }
}
