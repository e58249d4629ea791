/*
 * Builds a checkable list of friends for a request window and tracks which ones are checked. init
 * stores the request type and the source list, then calls design. design filters the friends
 * against the current user's records for that request type and creates one SingleFriend under this
 * object for each friend that passes. init must run before any other public method, since they all
 * read _friendsItems. Selection, search, lock and check-all then work on those items, and
 * onSelectOne, given to each item as its click callback, enforces an optional cap on checked
 * items.
 */
using System.Collections;
using System.Collections.Generic;
using app;
using Engine;
using Engine.Localization;
using Kitchen;
using LitJson;
using Models;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace Kitchen
{
    public class FriendsList : MonoBehaviour
    {
        /// <summary>
        /// -1 turns the cap in onSelectOne off; any other value is the checked count at which a new
        /// check unchecks the most recent one instead of raising the count.
        /// </summary>
        public int maxCheckCount = -1;
        [SerializeField] private SingleFriend _itemPrefab;

        private List<SingleFriend> _friendsItems;
        private List<BaseUser> _friendsList;
        private string _requestType;
        /// <summary>
        /// Checked count as kept by onSelectOne; it is recounted from the live toggles on every
        /// uncheck.
        /// </summary>
        private int _checkedCount;
        /// <summary>
        /// Most recently counted checked item; it is the one unchecked when a new check would pass
        /// maxCheckCount.
        /// </summary>
        private SingleFriend _lastElement;

        public void init(string requestType, List<BaseUser> friendsList)
        {
            _requestType = requestType;
            _friendsList = friendsList;
            design();
        }

        /// <summary>
        /// Collects the user of every item whose toggle is on, in list order; rows hidden by a
        /// search are included too.
        /// </summary>
        public List<BaseUser> getSelectedFriends()
        {
            List<BaseUser> invited = new List<BaseUser>();
            SingleFriend friend;
            for (int i = 0; i < _friendsItems.Count; i++)
            {
                friend = _friendsItems[i];
                if (friend.selectToggle.isOn)
                {
                    invited.Add(friend.friendData);
                }
            }
            return invited;
        }

        /// <summary>
        /// True only when every item, hidden ones included, is checked; an empty list also yields
        /// true.
        /// </summary>
        public bool isCheckAll()
        {
            foreach (var friend in _friendsItems)
            {
                if (!friend.selectToggle.isOn)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Hides each row whose lower-cased name does not contain text; text is matched as given,
        /// so the caller lower-cases it. An empty text matches every name and shows all rows.
        /// </summary>
        public void searchForNames(string text)
        {
            SingleFriend item;
            for (int i = 0, count = _friendsItems.Count; i < count; i++)
            {
                item = _friendsItems[i];
                item.gameObject.SetActive(item.nameText.text.ToLower().IndexOf(text) != -1);
            }
        }

        /// <summary>
        /// Same selection rule as getSelectedFriends, but returns the uid of each checked friend
        /// instead of the user.
        /// </summary>
        public List<string> invite()
        {
            List<string> ids = new List<string>();

            SingleFriend item;
            for (int i = 0, count = _friendsItems.Count; i < count; ++i)
            {
                item = _friendsItems[i];
                if (item.selectToggle.isOn)
                {
                    ids.Add(item.friendData.uid);
                }
            }
            return ids;
        }

        /// <summary>
        /// Click callback of each item. Example with maxCheckCount 2: checking A then B brings the
        /// count to 2 with B as last; checking C then unchecks B and makes C last, so the count
        /// stays 2.
        /// </summary>
        private void onSelectOne(SingleFriend friend)
        {

            if (maxCheckCount == -1)
            {
                return;
            }
            if (friend.selectToggle.isOn)
            {
                if (_checkedCount < maxCheckCount)
                {
                    _checkedCount++;
                    _lastElement = friend;
                }
                else if (_checkedCount >= maxCheckCount && _lastElement != null)
                {
                    _lastElement.selectToggle.isOn = false;
                    _lastElement = friend;
                }
            }
            else
            {
                // Recounting from the toggles keeps the count in step with changes made elsewhere,
                // such as checkAll, which sets toggles without touching _checkedCount.
                _checkedCount = getSelectedFriends().Count;
            }
            if (_checkedCount < 0)
            {
                _checkedCount = 0;
            }
        }

        /// <summary>
        /// lockItem's default argument false makes every toggle non-interactive; checked states
        /// stay as they are.
        /// </summary>
        public void lockAll()
        {
            for (int i = 0, count = _friendsItems.Count; i < count; i++)
            {
                _friendsItems[i].lockItem();
            }
        }

        /// <summary>
        /// Shows every row again, undoing the hiding done by searchForNames.
        /// </summary>
        public void refillScrollList()
        {
            SingleFriend item;
            for (int i = 0, count = _friendsItems.Count; i < count; i++)
            {
                item = _friendsItems[i];
                item.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Sets every toggle, hidden rows included; _checkedCount is left unchanged.
        /// </summary>
        public void checkAll(bool checkedValue)
        {
            for (int i = 0; i < _friendsItems.Count; i++)
            {
                _friendsItems[i].selectToggle.isOn = checkedValue;
            }
        }

        /// <summary>
        /// Rebuilds _friendsItems from _friendsList, keeping a friend only when the rule for
        /// _requestType allows it. A request type that matches no case adds no items, since
        /// isEnableInvite starts false.
        /// </summary>
        private void design()
        {
            _friendsItems = new List<SingleFriend>();
            bool isEnableInvite = false;
            BaseUser friend;
            MUser user = (MUser) Game.instance.user;
            for (int i = 0; i < _friendsList.Count; i++)
            {
                friend = _friendsList[i];
                switch (_requestType)
                {
                        
                    // Select-friends mode keeps only friends who are not already in the user's
                    // app-friend list.
                    case TAllFriendsListModel.SELECT_FRIENDS:
                        List<BaseUser> appFriends = Game.instance.user.appFriends;
                        if (Game.instance.user.appFriends != null)
                        {
                            isEnableInvite = !appFriends.Contains(friend);
                        }
                        break;
                    // Unlock mode drops friends found in unlocksHelpers, then checks the last
                    // entry of user.unlocks, which must hold at least one entry. Each key there
                    // maps to a list of uids, and a friend listed under any key is dropped.
                    // Example: {a: [u1], b: [u2]} drops u1 and u2.
                    case TAllFriendsListModel.UNLOCK_TYPE:
                        isEnableInvite = isEnabledFriend(friend.uid, user.unlocksHelpers);
                        IDictionary obj = user.unlocks[user.unlocks.Length - 1];
                        ICollection keys = obj.Keys;
                        foreach (string item in keys)
                        {
                            IList array = (IList) obj[item];
                            bool isEnabled = true;
                            for (int ii = 0; ii < array.Count; ii++)
                            {
                                // Reads the same element as array[ii], through the JsonData
                                // indexer, as text to compare with the friend's uid.
                                JsonData cond = user.unlocks[user.unlocks.Length - 1][item][ii];
                                string uid = cond.ToString();
                                if (uid == friend.uid)
                                {
                                    isEnabled = false;
                                    break;
                                }
                            }
                            isEnableInvite = isEnableInvite && isEnabled;
                        }
                        break;
                    // Energy mode drops a friend whose uid appears in
                    // friendsWhomISentEnergyRequest or in friendsWhoHaveHelpedMe.
                    case TAllFriendsListModel.ENERGY_TYPE:
                        isEnableInvite = isEnabledFriend(friend.uid, user.friendsWhomISentEnergyRequest) && isEnabledFriend(friend.uid, user.friendsWhoHaveHelpedMe);
                        break;
                    // Premium mode uses the same rule with the two premium lists.
                    case TAllFriendsListModel.PREMIUM_TYPE:
                        isEnableInvite = isEnabledFriend(friend.uid, user.friendsWhomISentPremiumRequest) && isEnabledFriend(friend.uid, user.friendsWhoHaveHelpedMePremium);
                        break;
                }
                if (isEnableInvite)
                {
                    GameObject item = Instantiate(_itemPrefab.gameObject);
                    item.transform.SetParent(this.gameObject.transform);
                    // SetParent keeps the world transform by default, so the local scale is reset
                    // to one.
                    item.transform.localScale = Vector3.one;
                    SingleFriend singleFriend = item.GetComponent<SingleFriend>();
                    singleFriend.setData(friend, onSelectOne);
                    _friendsItems.Add(singleFriend);
                }
            }
        }

        /// <summary>
        /// Returns false when friendID appears as a plain string entry or as the string property u
        /// of an object entry. Other kinds of entry are ignored, and an empty list returns true.
        /// </summary>
        private bool isEnabledFriend(string friendID, List<JsonData> array)
        {
            foreach (JsonData item in array)
            {
                if (item.IsString && (string) item == friendID)
                {
                    return false;
                }
                if (item.IsObject && JsonDataAdapter.hasOwnProperty(item, "u") && item["u"].IsString && (string) item["u"] == friendID)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
