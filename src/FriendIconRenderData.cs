/*
 * Shows one friend in a friend list (avatar, level badge, gift and invite buttons, bonus marker
 * and VIP crown) and sends energy gifts and invitations through the social network. connect stores
 * the friend data and calls updateView, which sets what is visible and starts the avatar download.
 * updateView then calls update, which hides the gift button for friends already gifted. A gift is
 * sent as a social notification first. Its callback posts the gift to the server, and success
 * records it in the user's sendGift list, which update reads.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using Engine;
using Models;
using LitJson;
using Social;
using Net;
using app;
using analytics;
using utils;
using System;
using System.Collections;
using System.Collections.Generic;

public class FriendIconRenderData : MonoBehaviour
{
	#region Injection properties
	[Inject]
	private ILog _log;
	[Inject]
	private readonly ISocialManager _socManager;
	[Inject]
	private readonly IServerFacade _serverFacade;
	#endregion

	#region Public view properties
	public Texture2D defaultAvatarBoy;
	public Texture2D defaultAvatarGirl;
	public Texture2D defaultAvatarChief;
	public RawImage avatarRawImage;

	public GameObject inviteButton;
	public GameObject giftButton;

	public GameObject level;
	public GameObject plusOneBaks;
	public GameObject crown;
	#endregion

	#region Private view properties
	private FriendListData _fListData;
	private bool _friendInGame;
	private JsonData _giftData;
	#endregion

	/// <summary>
	/// Sets the default avatar by gender (male, female, otherwise chief) before any download. An
	/// empty url or a download error leaves that default in place.
	/// </summary>
	private IEnumerator imageLoad()
	{
		avatarRawImage.texture = _fListData.gender == "male" ? defaultAvatarBoy :
								_fListData.gender == "female" ? defaultAvatarGirl : defaultAvatarChief;
		if (string.IsNullOrEmpty(_fListData.iconUrl))
			yield break;

		using (WWW www = new WWW(_fListData.iconUrl))
		{
			// Resumes when the download finishes. The using block disposes the request once its
			// texture has been taken.
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarningFormat("downloadAvatar error={0}", www.error);
				yield break;
			}
			avatarRawImage.texture = www.texture;
			// Makes canvases update right away so the new texture is laid out now.
			Canvas.ForceUpdateCanvases();
		}
	}

	public void connect(FriendListData data)
	{
		// Null data only replaces the stored friend. The view keeps whatever it showed before.
		_fListData = data;
		if (_fListData != null) {
			updateView();
		}
	}

	public void updateView()
	{
		StartCoroutine(imageLoad());

		// A negative level marks a friend who does not play the game. Level 0 and above counts as
		// in game.
		_friendInGame = _fListData.level >= 0;

		level.gameObject.SetActive(false);
		if (_friendInGame) {
			level.SetActive(true);
			level.gameObject.transform.GetComponentInChildren<Text>().text = _fListData.level.ToString();
		}
		giftButton.SetActive(_friendInGame);
		inviteButton.SetActive(!_friendInGame);
		plusOneBaks.SetActive(!_friendInGame);
		crown.SetActive(false);

		// The crown can show only when the current user's energy sets hold a subscription key.
		if (JsonDataAdapter.hasOwnProperty(app.Game.instance.user.energySets, "subscription")) {
			checkVipCrown();
		}

		// Runs after giftButton is set, so a gift already sent to this friend hides the button
		// again.
		update ();
	}

	private void checkVipCrown()
	{
		if (_friendInGame) {
			BaseUser user = app.Game.instance.user.getAppFriend(_fListData.id);
			if (!user.isVip)
				return;

			plusOneBaks.SetActive(false);
			crown.SetActive(true);
		}
	}

	public void update()
	{
		// A gift counts as sent when an entry's i equals this friend's id and its t is "1".
		// Entries lacking either key are skipped, and the first match ends the scan.
		foreach (JsonData reward in app.Game.instance.user.sendGift) {
			if (reward != null && reward.hasOwnProperty("i") && reward.hasOwnProperty("t")) {
				if (reward["i"].ToString() == _fListData.id && reward["t"].ToString() == "1") {
					giftButton.SetActive(false);
					break;
				}
			}
		}
	}

	/**
	 * Chooses what to do depending on the button pressed on the screen.
	 **/
	public void clickZoneClick() {
		// Gift is checked first. If neither button is active, the click does nothing.
		if(giftButton.activeSelf) {
			giftButtonClick();
		} else if(inviteButton.activeSelf) {
			inviteButtonClick();
		}
	}

	public void giftButtonClick()
	{
		OnlineChecker.checkOnline(() =>
		{
			List<string> ids = new List<string> { _fListData.id };
			// The giveFriendHandler callback then posts the gift to the server.
			_socManager.socialNetwork.sendNotification(string.Empty, app.Game.instance.getText("FRIEND_ENERGY_GIFT"), ids, string.Empty, giveFriendHandler);
		});
	}

	private void giveFriendHandler(string arg1, string[] arg2)
	{
		DevToDevController.postEvent("typeFbPost1");

		OnlineChecker.checkOnline(() =>
		{
			// The payload is a one-element JSON array of {i: friend id, t: 1}. It is kept in a
			// field so onSuccessGiftSendHandler can add the same object to sendGift, where update
			// matches it.
			_giftData = new JsonData();
			_giftData.SetJsonType(JsonType.Object);
			_giftData["i"] = _fListData.id;
			_giftData["t"] = 1;
			var obj = new JsonData[] { _giftData };
			_serverFacade.sendGift(onSuccessGiftSendHandler, onFaultGiftSendHandler, externalLib.Json.ToJson(obj));
		});
	}

	private void onFaultGiftSendHandler(string obj)
	{
		_log.logWarning("Gift send Error" + obj);
	}

	private void onSuccessGiftSendHandler(object obj)
	{
		app.Game.instance.user.sendGift.Add(_giftData);
		giftButton.SetActive(false);
	}

	public void inviteButtonClick()
	{
		IEnumerable<string> toIds = new[] { _fListData.id };
		Debug.Log("inviteButtonClick " + _fListData.id + " | toIds " + toIds);
		// Friends already in game get the same energy-gift notification as giftButtonClick, with
		// the same server follow-up. Others get a challenge.
		if (_friendInGame)
		{
			OnlineChecker.checkOnline(() =>
			{
				_socManager.socialNetwork.sendNotification(string.Empty, app.Game.instance.getText("FRIEND_ENERGY_GIFT"), toIds, string.Empty, giveFriendHandler);
			});
		}
		else
		{
			var rand = new System.Random();
			// Next's upper bound is exclusive, so randId is 1 or 2, choosing text
			// CHALLENGE_NOTIFICATION_1 or CHALLENGE_NOTIFICATION_2.
			int randId = rand.Next(1, 3);
			// The two branches differ only in the fourth argument: empty when callFriendActive is
			// set, "INVITE" otherwise.
			if (_socManager.socialNetwork.callFriendActive)
			{
				OnlineChecker.checkOnline(() =>
				{
					_socManager.socialNetwork.sendNotification(string.Empty,
						app.Game.instance.getText("CHALLENGE_NOTIFICATION_" + randId), toIds, string.Empty, onCompleteNotification);
				});
			}
			else
			{
				OnlineChecker.checkOnline(() =>
				{
					_socManager.socialNetwork.sendNotification(string.Empty,
						app.Game.instance.getText("CHALLENGE_NOTIFICATION_" + randId), toIds, "INVITE", onCompleteNotification);
				});
			}
		}
	}

	private void onCompleteNotification(string arg1, string[] arg2)
	{
		DevToDevController.postEvent("typeFbPost3");
	}
}
