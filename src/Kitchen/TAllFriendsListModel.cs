/*
 * Model for the friends-list window: it holds the request type constants, the item id and the
 * friend lists, and closes the window with a Result. setData copies the current user's app friends
 * and online non-app friends and must run before the view reads them. ask closes with an ASK
 * result carrying the chosen friends; close closes with a CANCEL result that has no list.
 */
using System;
using System.Collections.Generic;
using app;
using buy;
using Engine;
using itemsLib;
using Kitchen;
using LitJson;
using Models;
using Social;
using utils;
using SocialNetworkType = Social.SocialNetworkType;

namespace Kitchen
{
    public class TAllFriendsListModel : ITAllFriendsListModel
    {
        /// <summary>
        /// Request type values that FriendsList.design and the view switch on to choose the filter,
        /// the texts and the notification handler.
        /// </summary>
        public const string UNLOCK_TYPE = "unlock";
        public const string ENERGY_TYPE = "energy";
        public const string PREMIUM_TYPE = "premium";

        public string requestType;
        public string itemID;
        public const string SELECT_ONE = "select_one";
        public const string SELECT_FRIENDS = "select_friends";

        public Action<string, object, object> OnChanged { get; set; }

        public List<BaseUser> friends
        {
            get { return _friends; }
        }

        public List<BaseUser> friendsOnApp
        {
            get { return _friendsOnApp; }
        }

        private readonly IUIManager _uiManager;
        private List<BaseUser> _friends;
        private List<BaseUser> _friendsOnApp;

        public TAllFriendsListModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void init()
        {
        }

        public void ask(List<BaseUser> friends)
        {
            _uiManager.closeWindow(this, new Result(Result.ASK, friends));
        }

        public void close()
        {
            _uiManager.closeWindow(this, new Result(Result.CANCEL));
        }

        /// <summary>
        /// itemID is later sent with premium requests by the view.
        /// </summary>
        public void setData(string requestType, string itemID)
        {
            _friendsOnApp = Game.instance.user.appFriends;
            _friends = Game.instance.user.noAppFriendsOnline;
            this.requestType = requestType;
            this.itemID = itemID;
        }

        public void destroy()
        {
        }

        /// <summary>
        /// Close result handed to the UI manager; close builds it without a list, so its CANCEL
        /// result has friends set to null.
        /// </summary>
        public class Result
        {
            public const string CANCEL = "RESULT_CANCEL";
            public const string ASK = "RESULT_ASK";

            public readonly string type;
            public readonly List<BaseUser> friends;

            public Result(string type, List<BaseUser> friends = null)
            {
                this.type = type;
                this.friends = friends;
            }
        }
    }
}
