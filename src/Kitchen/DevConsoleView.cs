/*
 * Developer console window view that turns Unity button and toggle events into calls on the dev
 * console presenter it receives in init, so those handlers work only after init. Most handlers
 * forward directly. A few read input fields first and supply defaults. The tab handlers switch
 * which of three content panels is visible. Host list items call hostPressed on this view, which
 * also shows the restart message.
 */
using System.Collections.Generic;
using Engine;
using ModestTree;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Kitchen {
    public class DevConsoleView : MonoBehaviour, IWindowView {
        [SerializeField]
        private Toggle _tutorialToggle;

        [SerializeField]
        private GameObject _restartMessage;

        [SerializeField]
        private GameObject _mainContent;

        [SerializeField]
        private GameObject _pushContent;

        [SerializeField]
        private GameObject _adsContent;

        [SerializeField]
        private InputField _fetchTagField;

        [SerializeField]
        private InputField _owCurrencyIdField;

        [SerializeField]
        private InputField _showTagField;

        private IDevConsolePopupPresenter _presenter;

        /// <summary>
        /// Tab panels in TabsType order; filled in Start, so hideAll hides nothing if a tab is
        /// pressed before Start runs.
        /// </summary>
        private List<GameObject> containers = new List<GameObject>();

        private enum TabsType {
            MAIN,
            PUSH,
            ADS
        }

        public GameObject getGameObject() {
            return gameObject;
        }

        private void Start() {
            containers.Add(_mainContent);
            containers.Add(_pushContent);
            containers.Add(_adsContent);
            // The tutorial toggle starts from the game's current setting; setTutorialStatePressed
            // sends the toggle's state to the presenter.
            _tutorialToggle.isOn = app.Game.instance.enableTutorial;
        }

        public void init(IWindowPresenter presenter) {
            _presenter = (IDevConsolePopupPresenter) presenter;
        }

        public void closePressed() {
            _presenter.closePressed();
        }

        public void addResource(string kind) {
            _presenter.addResource(kind);
        }

        public void setResource(string kind) {
            _presenter.setResource(kind);
        }

        public void winPressed() {
            _presenter.winPressed();
        }

        public void losePressed() {
            _presenter.losePressed();
        }

        public void copyProgressPressed() {
            _presenter.copyProgress();
        }

        public void setTutorialStatePressed() {
            _presenter.changeTutorialState(_tutorialToggle.isOn);
        }

        /// <summary>
        /// Called by HostsItemView when a host toggle switches on; once shown, the restart message
        /// is not hidden anywhere in this view.
        /// </summary>
        public void hostPressed(string name) {
            _presenter.setActiveHost(name);
            _restartMessage.SetActive(true);
        }

        public void addAsTester() {
            _presenter.addAsTester();
        }

        public void showMediationTestSuitePressed() {
            _presenter.showMediationTestSuite();
        }

        public void fetchVideoAdPressed() {
            _presenter.fetchVideoAd();
        }

        public void fetchIncentivizedAdPressed() {
            _presenter.fetchIncentivizedAd();
        }

        public void fetchOfferWallPressed() {
            _presenter.fetchOfferWall();
        }

        public void showVideoAdPressed() {
            _presenter.showVideoAd();
        }

        public void showIncentivizedAdPressed() {
            _presenter.showIncentivizedAd();
        }

        public void showOfferWallPressed() {
            _presenter.showOfferWall();
        }

        public void getOfferWallRewardWithIdPressed() {
            _presenter.getOfferWallRewardWithId();
        }

        public void showByTagPressed() {
            // An empty field sends the tag "default" instead of an empty string; fetchByTagPressed
            // below does the same with its own field.
            _presenter.showByTagPressed(_showTagField.text.IsEmpty() ? "default" : _showTagField.text);
        }

        public void fetchByTagPressed() {
            _presenter.fetchByTagPressed(_fetchTagField.text.IsEmpty() ? "default" : _fetchTagField.text);
        }

        /// <summary>
        /// These three buttons use fixed tags and go through the same presenter call as
        /// showByTagPressed.
        /// </summary>
        public void showLobbyIconAdPressed() {
            _presenter.showByTagPressed("lobby_icon");
        }

        public void showRestoreProductsAdPressed() {
            _presenter.showByTagPressed("restore_products");
        }

        public void showLevelCompleteAdPressed() {
            _presenter.showByTagPressed("level_complete");
        }

        /// <summary>
        /// Unlike the tag handlers, an empty currency id gets no default: the presenter receives
        /// null, and the warning is logged after that call.
        /// </summary>
        public void getOfferWallRewardByTagPressed() {
            if (!_owCurrencyIdField.text.IsEmpty()) {
                Debug.LogFormat("[AD] OfferWall Id is = {0}", _owCurrencyIdField.text);
                _presenter.getOWRewardByTagPressed(_owCurrencyIdField.text);
            } else {
                _presenter.getOWRewardByTagPressed(null);
                Debug.LogWarning("Empty OfferWall Id!");
            }
        }

        public void mainTabPressed() {
            toggleTabs(TabsType.MAIN);
        }

        public void pushTabPressed() {
            toggleTabs(TabsType.PUSH);
        }

        public void adsTabPressed() {
            toggleTabs(TabsType.ADS);
        }

        /// <summary>
        /// Hides every registered panel first, so only the chosen one stays visible.
        /// </summary>
        private void toggleTabs(TabsType type) {
            hideAll();
            switch (type) {
                case TabsType.MAIN:
                    _mainContent.gameObject.SetActive(true);
                    break;
                case TabsType.PUSH:
                    _pushContent.gameObject.SetActive(true);
                    break;
                case TabsType.ADS:
                    _adsContent.gameObject.SetActive(true);
                    break;
            }
        }

        private void hideAll() {
            for (int i = 0; i < containers.Count; i++) {
                containers[i].gameObject.SetActive(false);
            }
        }

        public void sendLog()
        {
            _presenter.sendLog();
        }
    }
}
