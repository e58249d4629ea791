/*
 * Shows one friend row with an avatar and either an invite or a gift button, and sends the
 * matching social notification. initFriendItem must run before Start, because Start reads the
 * stored friend data to pick a default avatar and start the download. Both buttons call pressSend,
 * which picks the message by the friend's level. For a gift, the notification callback registers
 * the gift with the server, and the server's reply adds it to the user's sent gifts and destroys
 * the row.
 */
using System;
using analytics;
using app;
using Engine;
using externalLib;
using kitchenLib;
using Net;
using UnityEngine;

using Zenject;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using LitJson;
using Models;
using Social;
using utils;

public class GiftFriendItemView : MonoBehaviour
{
	[Inject]
	private ILog _log;
	[Inject]
	private readonly ISocialManager _socManager;
	[Inject]
	private readonly IServerFacade _serverFacade;
	[Inject]
	private readonly IUIManager _uiManager;

	[SerializeField]
	private RawImage _friendSocialImage;
	[SerializeField]
	private Button _inviteButton;
	[SerializeField]
	private Button _giftButton;
	[SerializeField]
	private Texture2D _defaultAvatarBoy;
	[SerializeField]
	private Texture2D _defaultAvatarGirl;
	[SerializeField]
	private Texture2D _defaultAvatarChief;

	private FriendListData _friendData;
	/// <summary>
	/// Built in friendsNotification and appended to the user's sent gifts in sendGift, so it must
	/// be set before the server replies.
	/// </summary>
	private JsonData _sendFriend;

	public void initFriendItem(FriendListData friendData)
	{
		_friendData = friendData;

		// A level of zero or more counts as already playing: level 0 shows the gift button and
		// level -1 shows the invite button.
		bool isUsersGame = _friendData.level >= 0;
		_inviteButton.gameObject.SetActive(!isUsersGame);
		_giftButton.gameObject.SetActive(isUsersGame);
	}
	private void Start()
	{
		// The gender-based default is set before the download starts, so it stays visible while
		// loading.
		this._friendSocialImage.texture = _friendData.gender == "male" ? 
			_defaultAvatarBoy : _friendData.gender == "female" ? 
			_defaultAvatarGirl : _defaultAvatarChief;
		//Задает аватар на основе ссылки с соц. сети
		this.StartCoroutine(downloadAvatar(_friendData.iconUrl));
	}

	#region Default methodes adding gift

	/// <summary>
	/// Отправка приглашения
	/// </summary> 
	public void invitePressed()
	{
		this.pressSend();
	}

	private void friendsNotification(string arg1, string[] arg2)
	{
		if (string.IsNullOrEmpty(_friendData.id)) return;

		this._sendFriend = new JsonData();
		this._sendFriend.SetJsonType(JsonType.Object);
		this._sendFriend["i"] = _friendData.id;
		this._sendFriend["t"] = (int)GiftType.ADD_GOLD_COUNT_TO_FRIEND;
		//Отправляем подарок в бэк для регистрации его
		JsonData[] sendFriends= new JsonData[1] {this._sendFriend};
		// The server gets a JSON array holding one object, with the friend id under i and the gift
		// type under t; its reply invokes sendGift.
		this._serverFacade.sendGift(this.sendGift, null, Json.ToJson(sendFriends, false, false));

		//analytics
		DevToDevController.postEvent("typeFbPost2");
	}

	private void onInviteCompleteHandler(bool obj)
	{
	}
	
	private void onCompleteNotification(string arg1, string[] arg2)
	{
		//analytics
		DevToDevController.postEvent("typeFbPost3");
	}

	/// <summary>
	/// Отправка подарка при наличии уовня у друга. Подарки имеют строгий алгоритм действий
	/// </summary> 
	public void giftPressed()
	{
		this.pressSend();
	}

	/// <summary>
	/// Отправка подарка
	/// </summary>
	private void sendGift(object obj)
	{
		//Игроку на фронтенде подарок отправляется успешно
		Game.instance.user.sendGift.Add(_sendFriend);
		// The row is destroyed once the gift is recorded, so it leaves the list.
		GameObject.Destroy(gameObject);
	}
	#endregion

	//скачиваем файл аватарки
	#region Download avatar
	private IEnumerator downloadAvatar(string avatarUrl)
	{
		if (string.IsNullOrEmpty(avatarUrl)) yield break;

		WWW www = new WWW (avatarUrl);
		yield return www;

		// A failed download keeps the default avatar.
		if (string.IsNullOrEmpty(www.error))
		{
			_friendSocialImage.texture = www.texture;
		}

		www.Dispose();
	}
	#endregion

	//отправка приглашения
	#region Send invite
	private void pressSend()
	{
		IEnumerable<string> toIds = new string[1]{_friendData.id};
		// The branch depends on the level, not on which button was pressed; any level other than
		// -1 takes the gift path.
		if (_friendData.level != -1)
		{
			OnlineChecker.checkOnline(()=>
			{
				this._socManager.socialNetwork.sendNotification(string.Empty, Game.instance.getText("GOLD_100_MESSAGE"), 
					toIds, string.Empty, this.friendsNotification);
				
			});
		}
		else
		{
			System.Random rand = new System.Random();
			// The upper bound of Next is exclusive, so randId is 1 or 2 and selects
			// CHALLENGE_NOTIFICATION_1 or CHALLENGE_NOTIFICATION_2.
			int randId = rand.Next(1,3);
			// The two challenge branches differ only in the fourth argument: it is empty when
			// callFriendActive is set and INVITE otherwise.
			if (_socManager.socialNetwork.callFriendActive)
			{
				OnlineChecker.checkOnline(()=>
				{
					this._socManager.socialNetwork.sendNotification(string.Empty, Game.instance.getText("CHALLENGE_NOTIFICATION_"+randId), 
						toIds, string.Empty, this.onCompleteNotification);
					
				});
			}
			else
			{
				OnlineChecker.checkOnline(()=>
				{
					this._socManager.socialNetwork.sendNotification(string.Empty, Game.instance.getText("CHALLENGE_NOTIFICATION_"+randId), 
						toIds, "INVITE", this.onCompleteNotification);
					
				});
			}
		}

	}
	#endregion
}
