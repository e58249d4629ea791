/*
 * View for the friends-list window. It fills one FriendsList from the model's app friends, sets
 * texts and limits for the request type, filters rows from a search field and sends the chosen
 * friends a social notification. init stores the presenter and shows the connect button or the ask
 * button by login state; Start then reads the model, so init must run first. The unlock, energy
 * and premium handlers report the recipients to the server, and the energy and premium handlers
 * also record them in the user's request lists.
 */
using System.Collections.Generic;
using analytics;
using app;
using Engine;
using LitJson;
using Engine.Localization;
using itemsLib;
using Kitchen;
using Models;
using Net;
using Social;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using utils;

namespace Kitchen
{
    public class TAllFriendsListlView : MonoBehaviour, IWindowView
    {
        [Inject] private ILog _log;
        [Inject] private readonly ILocalization _localization;
        [Inject] private readonly ISocialManager _socManager;
        [Inject] private readonly IServerFacade _serverFacade;
        
        public Button fbConnectButton;
        
        [SerializeField] private Text _titleText;
        [SerializeField] private Text _allText;
        [SerializeField] private Text _search;
        [SerializeField] private Text _askButtonText;
        [SerializeField] private Button _askButton;
        [SerializeField] private Toggle _checkBoxAll;
        [SerializeField] private GameObject _tooltip;
        [SerializeField] private FriendsList _onAppFriendItemsList;
        [SerializeField] private ScrollRect _onAppFriendItemsScroll;
        public GameObject allFriendsScrollContent;
        public GameObject onAppFriendsScrollContent;

        private TAllFriendsListPresenter _presenter;
        private TAllFriendsListModel _model;
        private InputTextField _inputFieldSearch;
        private FriendsList _currentFriendList;
        /// <summary>
        /// Last search string applied, lower-cased; onInputName compares against it so the same
        /// search is not applied twice.
        /// </summary>
        private string _savedText;
        private string _searchFieldEmpty;
        private string _itemID;
        private object[] _sids;
        private object[] _senderID;
        private string _requestMessage = string.Empty;


        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (TAllFriendsListPresenter) presenter;
            // Exactly one of the two buttons is active: the connect button when logged out, the
            // ask button when logged in.
            fbConnectButton.gameObject.SetActive(!_socManager.isLoggedIn);
            _askButton.gameObject.SetActive(_socManager.isLoggedIn);
        }

        void Start()
        {
            _model = (TAllFriendsListModel) _presenter.model;
            // design runs here, so the rows are filtered by the model's request type before
            // anything else in Start touches the list.
            _onAppFriendItemsList.init(_model.requestType, _model.friendsOnApp);
            _onAppFriendItemsList.gameObject.SetActive(true);
            _onAppFriendItemsScroll.gameObject.SetActive(true);
            _currentFriendList = _onAppFriendItemsList;
            // The localized placeholder also marks an empty search: InputTextField clears it on
            // click and onInputName treats it as no search.
            _searchFieldEmpty = _localization["FRIENDS_SEARCH"];
            _inputFieldSearch = _search.GetComponent<InputTextField>();
            _inputFieldSearch.searchFieldEmpty = _searchFieldEmpty;
            _inputFieldSearch.inputField.text = _searchFieldEmpty;
            _allText.gameObject.SetActive(false);
            _tooltip.SetActive(false);
            _askButton.interactable = true;
            switch (_model.requestType)
            {
                case TAllFriendsListModel.SELECT_FRIENDS:
                    _titleText.text = Game.instance.getText("INVITE_TITLE");
                    _requestMessage = _localization["FB_INVITE_MESSAGE"];
                    _askButtonText.text = Game.instance.getText("INVITE_FRIENDS_BTN");
                    break;
                case TAllFriendsListModel.UNLOCK_TYPE:
                    _titleText.text = Game.instance.getText("POST_OPEN_WINDOW_TITLE");
                    _requestMessage = Game.instance.getText("UNLOCK_TEXT_NOTIFICATION");
                    _askButtonText.text = Game.instance.getText("BUTTON_ASK_PRODUCTS");
                    break;
                case TAllFriendsListModel.ENERGY_TYPE:
                    _titleText.text = Game.instance.getText("FOODSTUFF_TITLE");
                    _requestMessage = Game.instance.getText("ASK_FOR_ENERGY_NOTIFICATION");
                    _askButtonText.text = Game.instance.getText("BUTTON_ASK_PRODUCTS");
                    break;
                case TAllFriendsListModel.PREMIUM_TYPE:
                    _titleText.text = Game.instance.getText("FOODSTUFF_TITLE");
                    _requestMessage = Game.instance.getText("ASK_FOR_PREMIUM_NOTIFICATION");
                    _askButtonText.text = Game.instance.getText("BUTTON_ASK_PRODUCTS");
                    MUser user = (MUser) Game.instance.user;
                    // If premium asks remain, that count becomes the checked-item cap in
                    // FriendsList, so haveAsksPremiumItems 3 lets three friends stay checked. With
                    // none left, the tooltip shows, the ask button is disabled and every row is
                    // locked.
                    if (user.haveAsksPremiumItems > 0)
                    {
                        // %COUNT% is replaced with maxAskPremiumItems, not with the remaining
                        // count.
                        _allText.text = Game.instance.getText("ASK_PREMIUM_PRODUCT_COUNT").Replace("%COUNT%",
                            user.maxAskPremiumItems.ToString());
                        _onAppFriendItemsList.maxCheckCount = user.haveAsksPremiumItems;
                    }
                    else
                    {
                        _tooltip.SetActive(true);
                        _askButton.interactable = false;
                        _allText.text = string.Empty;
                        _onAppFriendItemsList.lockAll();
                    }
                    // Check-all is hidden and turned off in premium mode, and onCheckBoxAll then
                    // unchecks every row, so no row starts checked.
                    _allText.gameObject.SetActive(true);
                    _checkBoxAll.gameObject.SetActive(false);
                    _checkBoxAll.isOn = false;
                    onCheckBoxAll();
                    break;
            }
        }

        /// <summary>
        /// Filters only when the text is neither the placeholder, nor empty, nor the last applied
        /// search; otherwise every row shows again. Example: typing Ann filters by ann, and
        /// clearing the field shows all rows and resets _savedText.
        /// </summary>
        public void onInputName()
        {
            string searchString = _inputFieldSearch.inputField.text.ToLower();
            if (_inputFieldSearch.inputField.text != _searchFieldEmpty && searchString != _savedText && searchString != string.Empty)
            {
                _onAppFriendItemsList.searchForNames(searchString);
                _savedText = searchString;
            }
            else
            {
                _onAppFriendItemsList.refillScrollList();
                // Turning the list object off and on again re-runs its disable and enable handlers
                // after the rows reappear.
                _currentFriendList.gameObject.SetActive(false);
                _currentFriendList.gameObject.SetActive(true);
                _savedText = string.Empty;
            }
        }

        /// <summary>
        /// Puts the placeholder back when focus leaves an empty field.
        /// </summary>
        public void onSearchFocusOut()
        {
            _savedText = _search.text;
            if (_inputFieldSearch.inputField.text == string.Empty)
            {
                _inputFieldSearch.inputField.text = _searchFieldEmpty;
            }
        }

        public void onCheckBoxAll()
        {
            _onAppFriendItemsList.checkAll(_checkBoxAll.isOn);
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        /// <summary>
        /// Reads the selection from the current list, hidden rows included. The presenter closes
        /// the window with that selection only when it is not empty. The notification goes out with
        /// the ids in selection order.
        /// </summary>
        public void askPressed()
        {
            List<BaseUser> friends = _currentFriendList.getSelectedFriends();
            if (friends.Count > 0)
            {
                _presenter.askPressed(friends);
            }

            string[] friendIDs = new string[friends.Count];
            for (int i = 0; i < friends.Count; i++)
            {
                friendIDs[i] = friends[i].uid;
            }

            // The request type chooses the callback; all four send the message chosen in Start for
            // that type.
            switch (_model.requestType)
            {
                case TAllFriendsListModel.UNLOCK_TYPE:
                    _socManager.socialNetwork.sendNotification(string.Empty, _requestMessage, friendIDs, string.Empty,
                        notificationHandler);
                    break;
                case TAllFriendsListModel.ENERGY_TYPE:
                    _socManager.socialNetwork.sendNotification(string.Empty, _requestMessage, friendIDs, string.Empty,
                        energyNotificationHandler);
                    break;
                case TAllFriendsListModel.PREMIUM_TYPE:
                    _socManager.socialNetwork.sendNotification(string.Empty, _requestMessage, friendIDs, string.Empty,
                        premiumNotificationHandler);
                    break;
                case TAllFriendsListModel.SELECT_FRIENDS:
                    _socManager.socialNetwork.sendNotification(string.Empty, _requestMessage, friendIDs, string.Empty,
                        selectFriendsHandler);
                    break;
            }
        }

        private void selectFriendsHandler(string s, string[] ids)
        {
            if (ids != null && ids.Length > 0)
            {
            }
        }

        /// <summary>
        /// The returned ids are joined with commas, so [a, b] becomes a,b. This string is sent with
        /// the model's item id and added as a single entry to the premium request list. The
        /// analytics event is posted whether or not any ids came back.
        /// </summary>
        private void premiumNotificationHandler(string s, string[] ids)
        {
            if (ids != null && ids.Length > 0)
            {
                string senderID = string.Join(",", ids);
                _serverFacade.premiumRequest(askPremiumCompleted, null, senderID, _model.itemID);
                Game.instance.user.friendsWhomISentPremiumRequest.Add(senderID);
            }
            DevToDevController.postEvent("typeFbPost11");
        }

        /// <summary>
        /// mai updates the maximum whenever it is present; ai and the remaining count update only
        /// when status is 1. Example: mai 5 and ai 2 with status 1 give haveAsksPremiumItems 3. A
        /// response that is not JsonData is ignored.
        /// </summary>
        private void askPremiumCompleted(object o)
        {
            JsonData response = o as JsonData;
            if (response != null && JsonDataAdapter.hasOwnProperty(response, "mai"))
            {
                Game.instance.user.maxAskPremiumItems = (int) response["mai"];
            }
            if (response != null && JsonDataAdapter.hasOwnProperty(response, "status") && (int) response["status"] == 1 &&
                JsonDataAdapter.hasOwnProperty(response, "ai"))
            {
                Game.instance.user.currentAskPremiumItems = (int) response["ai"];
                Game.instance.user.haveAsksPremiumItems = Game.instance.user.maxAskPremiumItems -
                                                          Game.instance.user.currentAskPremiumItems;
            }
        }

        /// <summary>
        /// Uses the same comma join and sends it to energySend without callbacks, then records it
        /// as one entry in the energy request list.
        /// </summary>
        private void energyNotificationHandler(string s, string[] ids)
        {
            if (ids != null && ids.Length > 0)
            {
                string senderID = string.Join(",", ids);
                _serverFacade.energySend(null, null, senderID);
                Game.instance.user.friendsWhomISentEnergyRequest.Add(senderID);
            }
            DevToDevController.postEvent("typeFbPost12");
        }

        /// <summary>
        /// Unlock recipients are sent to the server but not recorded in any of the user's lists.
        /// </summary>
        private void notificationHandler(string s, string[] ids)
        {
            if (ids != null && ids.Length > 0)
            {
                string senderID = string.Join(",", ids);
                _serverFacade.unlockSend(null, null, senderID);
            }
            DevToDevController.postEvent("typeFbPost13");
        }
    }
}
