/*
 * Model for a window that sends a localized notification to friends. setData stores the friend
 * list and the kitchen result, then raises "friendData" with the first friend so the presenter can
 * fill the view. share sends OVERTAKING_FRIEND_NOTIFICATION to every friend listed in
 * friendsMapProgress for the result's location, then closes with "ok". close(true) reports
 * "cancel" instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using app;
using Engine;
using Engine.Localization;
using kitchenLib;
using Models;
using Social;
using Zenject;

namespace Kitchen
{
    public class BeatFriendModel : IBeatFriendModel
    {
        [Inject] private readonly ISocialManager _socManager;
        private readonly IUIManager _uiManager;
        private readonly ILocalization _localization;
        private List<BaseUser> _friendUsers = new List<BaseUser>();
        private KitchenResult _kitchenResult = new KitchenResult();

        public BeatFriendModel(IUIManager uiManager, ILocalization localization)
        {
            _uiManager = uiManager;
            _localization = localization;
        }

        public string error { get; private set; }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void share()
        {
            var friendIds = new List<string>();
            // Recipients come from friendsMapProgress, keyed by the location id as a string, not
            // from the list passed to setData.
            List<BaseUser> friends = Game.instance.friendsMapProgress[_kitchenResult.loc.id.ToString()].ToList();
            foreach (BaseUser friend in friends)
            {
                friendIds.Add(friend.uid);
            }

            string[] toIds = friendIds.ToArray();

            // The send runs inside OnlineChecker.checkOnline's callback, and the window closes
            // right away without waiting for it.
            OnlineChecker.checkOnline(() =>
            {
                _socManager.socialNetwork.sendNotification(string.Empty, _localization["OVERTAKING_FRIEND_NOTIFICATION"], toIds, string.Empty, onCompleteNotification);
            }, true, null);

            close(false);
        }

        private void onCompleteNotification(string s, string[] strings)
        {
            // Posts an analytics event once the notification completes; the callback's arguments
            // are not used.
            analytics.DevToDevController.postEvent("typeFbPost4");
        }

        public void close(bool isCanceled)
        {
            _uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");
        }

        public void setData(List<BaseUser> friendUsers, KitchenResult kitchenRes)
        {
            _friendUsers = friendUsers;
            _kitchenResult = kitchenRes;
            // A null or empty list raises no change, so the view stays with its initial content.
            if (_friendUsers != null && _friendUsers.Count > 0)
            {
                WindowModelHelper.safeCall(OnChanged, "friendData", null, friendUsers[0]);
            }
        }
    }
}
