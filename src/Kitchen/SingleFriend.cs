/*
 * One row of FriendsList: it holds a toggle and a name label, keeps the friend it shows and passes
 * clicks to the callback given in setData.
 */
using System;
using Models;
using utils;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    public class SingleFriend : MonoBehaviour
    {
        public Toggle selectToggle;
        public Text nameText;

        public BaseUser friendData
        {
            get { return _friendData; }
        }

        private BaseUser _friendData;
        private Action<SingleFriend> itemClickAction;

        /// <summary>
        /// Shows the friend's firstname. onFriendItemClick reports clicks only after this has set a
        /// callback.
        /// </summary>
        public void setData(BaseUser friendData, Action<SingleFriend> itemClickCallback)
        {
            itemClickAction = itemClickCallback;
            _friendData = friendData;
            nameText.text = _friendData.firstname;
        }

        public void onFriendItemClick()
        {
            if (itemClickAction != null)
            {
                itemClickAction(this);
            }
        }

        /// <summary>
        /// The default false disables the toggle; passing true enables it again.
        /// </summary>
        public void lockItem(bool value = false)
        {
            selectToggle.interactable = value;
        }
    }
}
