/*
 * Lets the player open a locked episode with friends' help. init must run before Start, because
 * Start reads the model through the presenter. Start picks one text set when an unlock is active
 * and the model's level is the user's highest open level, and another set otherwise. It then sets
 * the panel for the login state and fills three friend slots from the user's unlock data. A click
 * on a slot refreshes avatars and checks whether opening is still blocked. If it is, the slots are
 * rebuilt; if not, the unlock is opened and the window closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Engine;
using Engine.Localization;
using LitJson;
using mapLib;
using Social;
using UnityEngine.UI;

namespace Kitchen
{
	public class UnlockEpisodeView : MonoBehaviour, IWindowView
	{
		[Inject] private ILog _log;
		[Inject] private ILocalization _localization;
		[Inject] private IUnlocksAll _unlocksAll;
		[Inject] private readonly IUIManager _uiManager;
		[Inject] private readonly ISocialManager _socManager;

		[SerializeField] private Text _askFriendsButtonText;
		[SerializeField] private Text _titleText;
		[SerializeField] private Text _descriptionText;
		[SerializeField] private Text _inviteFriendsText;
		[SerializeField] private Text _personTipText;

		[SerializeField] private Button _askFriendsButton;
		[SerializeField] private Button _connectFbButton;

		public GameObject[] friendSlots;
		public GameObject chiefPerson;
		public GameObject hireBtn;

		private UnlockEpisodePresenter _presenter;
		private UnlockEpisodeModel _model;
		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (UnlockEpisodePresenter) presenter;
		}

		private void Start()
		{
			_model = (UnlockEpisodeModel) _presenter.model;

			if (_unlocksAll.activedUnlock != null && _model.idLevel == app.Game.instance.user.maxOpenLevelId)
			{
				_askFriendsButtonText.text = _localization["BUTTON_ASK_PRODUCTS"];
				_titleText.text = _localization["POST_OPEN_WINDOW_TITLE"];
				_descriptionText.text = _localization["UNLOCK_DESRIPTION"];
				_inviteFriendsText.text = _localization["UNLOCK_INVITE_FRIENDS"];
			}
			else
			{
				_askFriendsButtonText.text = _localization["NEXT"];
				_titleText.text = _localization["ROADBLOCK_WINDOW_TITLE"];
				_descriptionText.text = _localization["UNLOCK_OPEN_DESRIPTION"];
				_inviteFriendsText.text = _localization["UNLOCK_OPEN_INVITE_FRIENDS"];
			}

			setPanelStatus();
			createThreeSlotsForFriends();
		}

		/// <summary>
		/// Also runs again after a login attempt. Logged-in users see the ask button, others see
		/// the connect button.
		/// </summary>
		private void setPanelStatus()
		{
			_personTipText.text = _socManager.isLoggedIn ? _localization["UNLOCK_DESRIPTION"] : _localization["UNLOCK_FB_TIP"];
			_askFriendsButton.gameObject.SetActive(_socManager.isLoggedIn);
			_connectFbButton.gameObject.SetActive(!_socManager.isLoggedIn);
		}

		private void createThreeSlotsForFriends()
		{
			// Data is checked first so the slots below read current unlock entries.
			_unlocksAll.checkDataOpensUnlock(_model.idLevel, _model.id);

			// Needs at least three entries in friendSlots. The handler is removed before it is
			// added, so rebuilding the slots after a click never subscribes it twice.
			for (var i = 0; i < 3; i++)
			{
				var friend = friendSlots[i].transform.GetComponent<OneSlotForFriendView>();
				friend.createOneBlockForFriend(friendSlots[i].gameObject, i, checkBlocksOccupancy(app.Game.instance.user.unlocks[_model.id], i));
				friend.OnClick -= updateThreeSlots;
				friend.OnClick += updateThreeSlots;
			}
		}

		private void updateThreeSlots()
		{
			// updating info about users avatars
			_unlocksAll.updateAvatar(_model.id);

			// A blocked result rebuilds the slots; an unblocked one opens the unlock.
			checkOpenWay(_unlocksAll.checkBtnBlocked(app.Game.instance.user.unlocks[_model.id]));
		}

		private void checkOpenWay(bool value)
		{
			if (value)
			{
				createThreeSlotsForFriends();
			}
			else
			{
				app.Game.instance.user.openUnlock();

				// The start level is set only when neither the kitchen path nor the clients path
				// is the lite one.
				if (AdditionalInfo.currentKitchenPath != AdditionalInfo.liteKitchenPath && AdditionalInfo.currentClientsPath != AdditionalInfo.liteClientsPath)
				{
					TMap.startLevel = _model.idLevel;
				}

				hide();
			}
		}

		public void hide()
		{
			_presenter.close();
		}

		/// <summary>
		/// Walks every key of the unlock data, each holding a list, and keeps the string at index
		/// value2. If several lists reach that index, the last key visited wins. If none does, it
		/// returns an empty string.
		/// </summary>
		private string checkBlocksOccupancy(JsonData value, int value2)
		{
			var curNameUsed = string.Empty;

			IDictionary dict = value;
			ICollection keys = dict.Keys;
			foreach (string key in keys)
			{
				IList pList = (IList) dict[key];

				for (var i = 0; i < pList.Count; i++)
				{
					var flag = value[key][i];
					if (i == value2) curNameUsed = value[key][i].ToString();
				}
			}

			return curNameUsed;
		}

		/// <summary>
		/// Opens the friend list in unlock mode when the user has app friends, or the invite window
		/// when not. Either way this window then closes.
		/// </summary>
		public void askFriend()
		{
			if (app.Game.instance.user.appFriends.Count > 0)
			{
				// show all friend list window
				_uiManager.showWindow(typeof(TAllFriendsListWindow)).setData("unlock", string.Empty);
			}
			else
			{
				// show invite window
				_uiManager.showWindow(typeof(FbInviteFriendsWindow));
			}

			hide();
		}

		public void connectFb()
		{
			_socManager.login(fbConnectCallback);
		}

		private void fbConnectCallback(bool b)
		{
			setPanelStatus();
		}

		public void closeWindow()
		{
			_presenter.close();
		}
	}
}
