/*
 * Presenter for the gift window. It builds the friend list from the current user's app friends,
 * sorted highest level first. It reports login state and starts login through the injected social
 * manager. Close presses go to the model along with whether to open the invite window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using app;
using Engine;
using Models;
using ILog = Engine.ILog;
using Zenject;

namespace Kitchen
{
    public class GiftWindowPresenter : IGiftWindowPresenter
    {
        [Inject] private Social.ISocialManager _socManager;
        
        private IGiftWindowModel _model;
        public IGiftWindowModel model => _model;
        
        public void init(Engine.IWindowModel model, Engine.IWindowView view)
        {
            _model = (IGiftWindowModel) model;
        }


        /// <summary>
        /// Read from the social manager on each access, so it reflects a login that finished after
        /// init.
        /// </summary>
        public bool isFbConnected { get { return _socManager.isLoggedIn; } }
     

        public void destroy()
        {
        }
        
        public List<Models.FriendListData> getFriendsData()
        {
            // Each call builds and sorts a new list.
            var dataSource = getFriendListData(Game.instance.user.appFriends, true);
            dataSource = dataSource.OrderByDescending(x => x.level).ToList();
            return dataSource;
        }

        /// <summary>
        /// A null array gives an empty list, and the name is first and last name joined by a space.
        /// </summary>
        private List<Models.FriendListData> getFriendListData(List<Models.BaseUser> array, bool isApp)
        {
            var data = new List<Models.FriendListData>();
            if (array != null)
            {
                foreach (var item in array)
                {
                    var friendData = new Models.FriendListData();
                    // App friends get one above the stored level, e.g. stored 4 becomes 5; others
                    // get -1.
                    friendData.level = isApp ? item.level + 1 : -1;
                    friendData.iconUrl = item.bigImageUrl;
                    friendData.name = item.firstname + ' ' + item.lastname;
                    friendData.id = item.uid;
                    friendData.gender = item.gender;
                    data.Add(friendData);
                }
            }

            return data;
        }

        public void connectFbPressed(Action<bool> callback)
        {
            // The callback receives the login result; the view passes setPanelStatus here.
            _socManager.login(callback);
        }

        public void closePressed(bool openInvite)
        {
            _model.close(openInvite);
        }
    }
}
