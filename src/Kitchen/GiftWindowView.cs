/*
 * Unity view for the gift window that lists app friends as gift items in a horizontal scroll grid.
 * Start binds the item prefab in the container and hides both scroll buttons. When logged in it
 * builds the list at once; otherwise it waits for a friendsUpdated event from the friends service.
 * Building spawns one item per friend, keyed by friend id, then destroys the items of friends
 * found in the user's sendGift entries of type "7". With no friends it closes and asks for the
 * invite window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using app;
using Engine;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace Kitchen
{
    public class GiftWindowView : MonoBehaviour, IWindowView
    {   
        [Inject] private ILog _log;
        [Inject] private DiContainer _container;
        [Inject] private ui.ITFriends _friends;
        
        [SerializeField] private GameObject _connectedFb;
        [SerializeField] private GameObject _disconnectedFb;
        [SerializeField] private Button _leftScrollButton;
        [SerializeField] private Button _rightScrollButton;
        /// <summary>
        /// Above this friend count the scroll buttons are used; at or below it they stay hidden.
        /// </summary>
        [SerializeField] private int _totalItemsOnBoard = 8;
        /// <summary>
        /// Horizontal velocity each arrow press gives the ScrollRect, negated for left.
        /// </summary>
        [SerializeField] private float _scrollVelocityByButton = 1500;
        [SerializeField] private GiftFriendItemView _giftItemPrefab;
        [SerializeField] private GridLayoutGroup _scrollGrid;
        [SerializeField] private RectTransform _scrollRectTransform;
        [SerializeField] private ScrollRect _scroll;

        private List<Models.FriendListData> _friendsListData;
        private GiftWindowPresenter _presenter;
        private float _maskWidth;


        /// <summary>
        /// Spawned items by friend id; Add throws on a duplicate, so each friend id must appear
        /// once.
        /// </summary>
        private Dictionary<string, GiftFriendItemView> _availableGiftFriends = new Dictionary<string, GiftFriendItemView>();

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(Engine.IWindowPresenter presenter)
        {
            _presenter = (GiftWindowPresenter) presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed(false);
        }
        
        public void connectFbPressed()
        {   
            _presenter.connectFbPressed(setPanelStatus);
        }
        
        public void OnScrollItemChanged(Vector2 position)
        {
            // The buttons track the scroll only when there are more friends than fit. Left shows
            // once the position passes 0.01, and right while it is below 1.
            if (_friendsListData != null && _friendsListData.Count > _totalItemsOnBoard)
            {
                _leftScrollButton.gameObject.SetActive(position.x > 0.01f);
                _rightScrollButton.gameObject.SetActive(position.x < 1f);
            }
        }

        public void leftScrollButtonPressed()
        {
            // At the left end the position is first set to 0.01, just inside the range, before the
            // velocity is applied.
            if (_scroll.normalizedPosition.x <= 0)
            {
                _scroll.normalizedPosition = new Vector2(0.01f, 0);
            }
            _scroll.velocity = new Vector2(-_scrollVelocityByButton, 0);
        }

        public void rightScrollButtonPressed()
        {
            // At the right end the position is first set to 0.99, just inside the range, before
            // the velocity is applied.
            if (_scroll.normalizedPosition.x >= 1)
            {
                _scroll.normalizedPosition = new Vector2(0.99f, 0);
            }
            _scroll.velocity = new Vector2(_scrollVelocityByButton, 0);
        }

        void Start()
        {
            _maskWidth = _scrollRectTransform.sizeDelta.x;

            // From here on, each Resolve of GiftFriendItemView creates a new prefab instance;
            // OnDestroy removes the binding.
            _container.Bind<GiftFriendItemView>().FromComponentInNewPrefab(_giftItemPrefab).AsTransient();

            if (_leftScrollButton != null)
                _leftScrollButton.gameObject.SetActive(false);
            
            if (_rightScrollButton != null)
                _rightScrollButton.gameObject.SetActive(false);
            
            
            // The subscription is made only when not logged in; unsubscribing in OnDestroy has no
            // effect if it was never added.
            if (!_presenter.isFbConnected)
            {
                _friends.OnChanged += OnFriendsChange;
            }
            else
            {
                updateFriends();
            }

            // Sets the panels for the current login state; a later login reaches the same method
            // through the connect callback.
            setPanelStatus(_presenter.isFbConnected);
        }

        private void OnFriendsChange(string field, object o, object arg3)
        {
            switch (field)
            {
                case "friendsUpdated":
                    // The event's second argument is a bool, and only true triggers a rebuild.
                    if ((bool)o)
                    {   
                        updateFriends();
                    }
                    break;
            }
        }

        void OnDestroy()
        {
            // Removes the binding added in Start, so the container stops building items from this
            // window's prefab.
            _container.Unbind<GiftFriendItemView>();
            _friends.OnChanged -= OnFriendsChange;
        }

        private void setPanelStatus(bool isFbConnected)
        {
            // When logged in with no friends the panels are left as they are; getFriendsData
            // builds a new list on each call.
            if (isFbConnected && _presenter.getFriendsData().Count == 0)
            {
                return;
            }
            _connectedFb.gameObject.SetActive(isFbConnected);
            _disconnectedFb.gameObject.SetActive(!isFbConnected);

            
        }

        private void updateFriends()
        {
            if (!_presenter.isFbConnected)    
            {
                return;
            }
            // Fetches a new sorted list on each call.
            _friendsListData = _presenter.getFriendsData();
            
            if (_friendsListData.Count == 0)
            {
                // With no friends, the window closes and opens the invite window instead.
                _presenter.closePressed(true);
                return;
            }
            
            if (_presenter.isFbConnected)
            {
                _connectedFb.gameObject.SetActive(true);
                _disconnectedFb.gameObject.SetActive(false);
            }
            
            // With more friends than fit, only the right button shows, since the scroll starts at
            // the left.
            if (_friendsListData.Count > _totalItemsOnBoard)
            {
                _leftScrollButton.gameObject.SetActive(false);
                _rightScrollButton.gameObject.SetActive(true);
            }
            else if (_friendsListData.Count <= _totalItemsOnBoard)
            {   
                _leftScrollButton.gameObject.SetActive(false);
                _rightScrollButton.gameObject.SetActive(false);
            }
            else
            {
                _leftScrollButton.gameObject.SetActive(false);
                _rightScrollButton.gameObject.SetActive(false);
            }

            initFriendsList(_friendsListData);
        }

        private void initFriendsList(List<Models.FriendListData> friends)
        {
            GameObject friend;
            
            foreach (Models.FriendListData friendData in friends)
            {
                GiftFriendItemView giftItem = _container.Resolve<GiftFriendItemView>();
                friend = giftItem.gameObject;
                // Parenting under the grid lets the GridLayoutGroup place the item; the scale is
                // reset to one after reparenting.
                friend.transform.SetParent(_scrollGrid.transform);
                friend.transform.localScale = Vector3.one;
                giftItem.initFriendItem(friendData);
                _availableGiftFriends.Add(friendData.id,giftItem);
            }
            
            // Entries without i or t, or for ids with no item, are skipped. Destroyed items stay
            // in _availableGiftFriends.
            foreach (JsonData gift in app.Game.instance.user.sendGift)
            {
                if (gift != null && 
                    JsonDataAdapter.hasOwnProperty(gift, "i") &&
                    JsonDataAdapter.hasOwnProperty(gift, "t") &&
                    _availableGiftFriends.ContainsKey(gift["i"].ToString()) &&
                    gift["t"].ToString() == "7")
                {
                    Destroy(_availableGiftFriends[gift["i"].ToString()].gameObject);
                }
            }
        }
    }
}
