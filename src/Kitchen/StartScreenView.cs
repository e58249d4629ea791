/*
 * Runs the start screen, which has a start button, a social login or logout button whose label
 * follows the login state, and a first-login reward icon. init casts the presenter and must run
 * before Start. Start reads the presenter's model to set the button label, fills in the reward
 * icon, picks the animator's language label and subscribes to Game.instance.OnChanged. OnDestroy
 * removes that subscription. User actions go to the presenter.
 */
using app;
using Engine;
using Engine.Localization;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
    public class StartScreenView : MonoBehaviour, IWindowView
    {
        public Text LoggedInText;
        public Button StartGameButton;
        public Button LoginButton;
        public GameObject RewardHolder;
        public Image Reward;
        public Text RewardTxt;
        [SerializeField] private Animator _screenAnimator;

        [Inject] private ILocalization _localization;
        [Inject] private readonly IUIManager _uiManager;
        [Inject] private readonly ILibrary _library;
        [Inject] private readonly ILanguageSource _languageSource;
        
        private IStartScreenPresenter _presenter;
        private bool _isLoggedIn;
        private bool _isGameStarted;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // The cast to the concrete StartScreenPresenter throws if a presenter of another type
            // is passed.
            _presenter = (StartScreenPresenter) presenter;
        }

        /// <summary>
        /// _isGameStarted makes every press after the first do nothing.
        /// </summary>
        public void StartGame()
        {
            if (!_isGameStarted)
            {
                _presenter.StartGame();
            }
            _isGameStarted = true;
        }

        /// <summary>
        /// When offline it shows NoConnectionWindow and stops. Otherwise it turns off auto-login
        /// and logs out or in, based on the state last set by UpdateFBLogButtonState.
        /// </summary>
        public void ToggleLogInLogOut()
        {
            if (!Game.instance.isOnline)
            {
                _uiManager.showWindow(typeof(NoConnectionWindow), 4);
                return;
            }
            Game.instance.AutoFBLogin = false;
            if (_isLoggedIn)
            {
                _presenter.LogOut();
                return;
            }
            _presenter.LogIn();
        }

        /// <summary>
        /// Each call also re-evaluates reward visibility, so enabling or disabling the buttons
        /// refreshes the reward holder.
        /// </summary>
        public void ToggleButtonsInteractability(bool value)
        {
            StartGameButton.interactable = LoginButton.interactable = value;
            RewardHolder.SetActive(Game.instance.user.isFbRewardCanBeReceived);
        }

        public void UpdateFBLogButtonState(bool isLoggedIn)
        {
            _isLoggedIn = isLoggedIn;
            LoggedInText.text = _isLoggedIn ? _localization["LOGOUT"] : _localization["LOGIN"];
            ToggleButtonsInteractability(true);
        }

        /// <summary>
        /// The reward count is shown with an x in front, so a count of 5 displays x5.
        /// </summary>
        void setFBFirstLoginRewardIcon()
        {
            var rewardInfo = RewardCalculation.CalculateReward(Game.instance.gameXML["device"]["firstLogin"],_library);
            Reward.sprite = rewardInfo.rewardSprite;
            RewardTxt.text = "x"+rewardInfo.rewardCount;
        }

        /// <summary>
        /// Only flashVarsUpdated events refresh reward visibility; other event types are ignored.
        /// </summary>
        void onFlashVarsUpdateHandler(string type, object arg2, object arg3)
        {
            if (type != "flashVarsUpdated") return;
            RewardHolder.SetActive(Game.instance.user.isFbRewardCanBeReceived);
        }

        /// <summary>
        /// Sets the animator parameter lang to 0 for ru and 1 for en; any other language leaves it
        /// unchanged.
        /// </summary>
        void setCafeLabel()
        {
            switch (_languageSource.activeLanguage)
            {
                case "ru":
                    _screenAnimator.SetInteger("lang",0);
                    break;
                case "en":
                    _screenAnimator.SetInteger("lang",1);
                    break;
            }
        }

        void Start()
        {
            setFBFirstLoginRewardIcon();
            UpdateFBLogButtonState(_presenter.model.IsLoggedIn());
            setCafeLabel();
            Game.instance.OnChanged += onFlashVarsUpdateHandler;
        }

        void OnDestroy()
        {
            Game.instance.OnChanged -= onFlashVarsUpdateHandler;
        }
    }
}
