/*
 * Shows a quest window of four social tasks with a reward button and a connect button, all driven
 * by the user's viral-quest JSON progress record. Start reads that record once, then sets the
 * button states and fills each item with a progress string and a done flag. Field "s" holds the
 * overall state: 2 means the whole quest is done, and the reward button is enabled only while
 * logged in with state 1. Button handlers forward to the presenter set through init, and its
 * callbacks refresh the buttons or hide the tell button.
 */
using System;
using System.Collections.Generic;
using Engine;
using Social;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

namespace Kitchen
{
    public class ViralQuestView : MonoBehaviour, IWindowView
    {
        /// <summary>
        /// Login state decides whether the reward button or the connect button is shown.
        /// </summary>
        [Inject] private ISocialManager _social;

        [SerializeField] private Button _getReward;

        [SerializeField] private Button _socialConnect;

        [SerializeField] private Button _tellAbout;

        [SerializeField] private Material _defaultImageColor;
        [SerializeField] private Material _grayImageColor;

        [SerializeField] private List<ViralQuestItem> _viralItems;

        private ViralQuestPresenter _presenter;
        /// <summary>
        /// Taken from the user in Start; every status check reads it, so those methods assume Start
        /// has already run.
        /// </summary>
        private LitJson.JsonData _progress;

        public enum ViralQuestItemType
        {
            LikeCommunity,
            InviteFriends,
            ShareGame,
            CompleteLevels
        }

        private void Start()
        {
            _progress = app.Game.instance.user.viralQuestInfo;
            // Both calls read _progress, so it has to be assigned before them.
            checkButtonsStatus();
            setViralItems();
        }

        private void checkButtonsStatus()
        {
            // State 2 keeps the reward button visible but grayed and disabled, and hides connect
            // whatever the login state.
            if ((int)_progress["s"] == 2)
            {
				_getReward.interactable = false;
				_getReward.image.material = _grayImageColor;
				_getReward.gameObject.SetActive(true);
				_socialConnect.gameObject.SetActive(false);
            }
			else
			{
				// Logged in with state 0, for example, gives a gray, disabled reward button;
				// logged out hides the reward button and shows connect instead.
				_getReward.interactable = _social.isLoggedIn && (int)_progress["s"] == 1;
				_getReward.image.material = _social.isLoggedIn && (int)_progress["s"] == 1 ? _defaultImageColor : _grayImageColor;
				_getReward.GetComponent<Image>().material = _getReward.interactable ? _defaultImageColor : _grayImageColor;
				_getReward.gameObject.SetActive(_social.isLoggedIn);
				_socialConnect.gameObject.SetActive(!_social.isLoggedIn);
			}
        }

        private void setViralItems()
        {
            // Once the state is 2, every item is shown as done with fixed totals (15 levels, 3
            // friends, 1 like) and the sub-records are not read.
            bool isComplete = (int)_progress["s"] == 2;
			foreach (ViralQuestItem item in _viralItems)
			{
				switch (item.ItemType)
				{
					case ViralQuestItemType.CompleteLevels:
						if (isComplete)
						{
							string description = string.Format("{0}/{0}", 15);
							item.setData(description, true);
							break;
						}
						// Sub-record "l" holds h done and m needed: h=4, m=15 gives "4/15", not
						// done, while h at or above m gives "15/15", done. An array record or a
						// missing key leaves the item as it was.
						if (!_progress.IsArray && JsonDataAdapter.hasOwnProperty(_progress, "l"))
						{
							int completeCount = (int)_progress["l"]["h"];
							int allCount = (int)_progress["l"]["m"];
							if (completeCount < allCount)
							{
								string description = string.Format("{0}/{1}", completeCount, allCount);
								item.setData(description, false);
							}
							else
							{
								string description = string.Format("{0}/{0}", allCount);
								item.setData(description, true);
							}
						}

						break;
					case ViralQuestItemType.InviteFriends:
						if (isComplete)
						{
							string description = string.Format("{0}/{0}", 3);
							item.setData(description, true);
							break;
						}
						// Same h/m scheme, under "i", for invited friends.
						if (!_progress.IsArray && JsonDataAdapter.hasOwnProperty(_progress, "i"))
						{
							int completeCount = (int)_progress["i"]["h"];
							int allCount = (int)_progress["i"]["m"];
							if (completeCount < allCount)
							{
								string description = string.Format("{0}/{1}", completeCount, allCount);
								item.setData(description, false);
							}
							else
							{
								string description = string.Format("{0}/{0}", allCount);
								item.setData(description, true);
							}
						}
						break;
					case ViralQuestItemType.ShareGame:
						if (isComplete)
						{
							item.setData(string.Empty, true);
							break;
						}
						// Flag "w" may arrive as a bool, an int or something else: a bool is used
						// as is, an int counts only when it is 1, and anything else is parsed as
						// an integer where any non-zero value counts; Int32.Parse throws on
						// non-numeric text.
						if (!_progress.IsArray && JsonDataAdapter.hasOwnProperty(_progress, "w"))
						{
							if (_progress["w"].IsBoolean)
							{
								item.setData(string.Empty, (bool)_progress["w"]);
							}
							else if (_progress["w"].IsInt)
							{
								item.setData(string.Empty, (int)_progress["w"] == 1);
							}
							else
							{
								int val = Int32.Parse(_progress["w"].ToString());
								item.setData(string.Empty, val == 0 ? false : true);
							}
						}
						break;
					case ViralQuestItemType.LikeCommunity:
						if (isComplete)
						{
							item.setData("1/1", true);
							break;
						}
						// "g" is a bool or an int, and any non-zero int counts as liked; unlike
						// the other items, a missing key or an array record shows "0/1".
						if (!_progress.IsArray && JsonDataAdapter.hasOwnProperty(_progress, "g"))
						{
							int liked;
							if (_progress["g"].IsBoolean)
							{
								liked = (bool)_progress["g"] ? 1 : 0;
							}
							else
							{
								liked = (int)_progress["g"];
							}
							if (liked == 0)
								item.setData("0/1", false);
                            else
								item.setData("1/1", true);
						}
						else
						{
							item.setData("0/1", false);
						}
						break;
				}
			}
        }

        public GameObject getGameObject()
        {
            return this.gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            // The presenter must be a ViralQuestPresenter, or the cast throws
            // InvalidCastException.
            _presenter = (ViralQuestPresenter)presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void getRewardPressed()
        {
            // On success this only disables the button; its material is left as it was.
            _presenter.getRewardPressed((bool b) =>
                                            {
                if (b)
                {
                    _getReward.interactable = false;
                }
            }
            );
        }

        public void connectPressed()
        {
            // Runs whatever the result, so button visibility follows the new login state.
            _presenter.connectPressed((bool b) =>
                                          {
				checkButtonsStatus();
				});
		}

		public void groupPressed()
		{
            _presenter.missionPressed();
        }

        public void friendsPressed()
        {
            // When not connected, this starts the connect flow instead, and the friends action is
            // not retried afterwards.
            if (_presenter.isFbConnected)
            {
                _presenter.friendsPressed();
            }
			else
			{
				connectPressed();
			}
        }

        public void tellPressed()
        {
            if (_presenter.isFbConnected)
            {
                _presenter.tellPressed(() =>
                                       {
					_tellAbout.gameObject.SetActive(false);
				});
            }
			else
			{
				connectPressed();
			}
        }
    }
}
